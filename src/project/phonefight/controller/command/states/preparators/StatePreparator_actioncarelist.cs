/*
 * Prepares the action care list state. It builds an ActionCareListUIParam from the
 * ActionCareListUI entry of a table or JSON param, reuses one already typed, or falls back to a
 * default. It then stacks the player's big skin sprites for uiActionCareList and stores the typed
 * param.
 */
using UnityEngine;
using System.Collections;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.view.ui.actioncarelist;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_actioncarelist : StatePreparator
	{
		public StatePreparator_actioncarelist (object param) : base ("actioncarelist", param)
		{
			BgSoundId = "sound_bg_main";
		}
		
		
		public override bool prepare ()
		{
			ActionCareListUIParam param = null;
			
			if (stateParam != null)
			{
				Hashtable stateParamHashtable = getHashtableForUI(stateParam, "ActionCareListUI");

				if (stateParamHashtable != null)
				{
					param = new ActionCareListUIParam(stateParamHashtable);
				}
				else if (stateParam is ActionCareListUIParam)
				{
					param = (ActionCareListUIParam)stateParam;			
				}
			}
			
			if (param == null)
			{
				param = new ActionCareListUIParam();
			}
			
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiActionCareList");
			
			// Writing the typed param back makes the state receive it instead of the raw input.
			stateParam = param;
			
			return base.prepare();
		}
	}
}
