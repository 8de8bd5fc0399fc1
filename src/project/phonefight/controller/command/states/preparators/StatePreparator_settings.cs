/*
 * Prepares the settings state with the main background sound, stacking only the player's big skin
 * assets under "uiSettings" before base.prepare().
 */
namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_settings : StatePreparator
	{
		public StatePreparator_settings(object param) : base("settings", param)
		{
			BgSoundId = "sound_bg_main";
		}

		override public bool prepare()
		{
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiSettings");
			return base.prepare();
		}
	}
}
