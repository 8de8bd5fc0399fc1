/*
 * Prepares the lucky bubble state by stacking the player's big skin sprites for uiMobiFace.
 * stateParam is passed on unchanged and no background sound is set.
 */
using com.nordevo.project.phonefight.view.ui.luckybubble;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_luckybubble : StatePreparator
	{
		public StatePreparator_luckybubble (object param) : base ("luckybubble", param)
		{
		}
		
		public override bool prepare ()
		{
			//Stack les assets de skin du mobi principal
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiMobiFace");
			
			return base.prepare();
		}
	}
}
