/*
 * Fight push kinds: None, Server, Unowned, Promo or ShopPack.
 */
namespace com.nordevo.project.phonefight.model.fights.dto
{
	public enum FightPushType
	{
		None,
		Server,
		Unowned,
		Promo,
		ShopPack
	}
}
