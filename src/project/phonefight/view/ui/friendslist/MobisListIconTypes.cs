
/*
 * String keys naming the icon kinds a mobi list can ask for; energy gift is the default.
 */
namespace com.nordevo.project.phonefight.view.ui.friendslist
{
	public class MobisListIconTypes {

        public const string ICON_TYPE_ENERGY_GIFT = "gifticon";
        public const string ICON_TYPE_SURPRISE_GIFT = "surprisegifticon";
        public const string ICON_TYPE_MESSAGE = "messageicon";
    }
}
