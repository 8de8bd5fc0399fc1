/*
 * Prepares the main state with the main background sound, stacking the player's big skin sprites
 * for uiMobiFace before base prepare submits them.
 */
using com.nordevo.project.phonefight.view.ui.mobis;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_main : StatePreparator
	{
		public StatePreparator_main (object param) : base ("main", param)
		{
			BgSoundId = "sound_bg_main";
		}
		
		public override bool prepare ()
		{
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiMobiFace");
			
			return base.prepare();
		}
	}
}
