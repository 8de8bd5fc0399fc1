/*
 * Prepares the care state by resolving a CareUIParam from the CareUI entry, an existing
 * CareUIParam or a default one. It then stacks the player's big skin sprites for uiCare before
 * base prepare submits them.
 */
using UnityEngine;
using System.Collections;

using com.nordevo.project.phonefight.view.ui.care;
using com.nordevo.project.phonefight.model.item;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_care : StatePreparator
	{
		public StatePreparator_care (object param) : base ("care", param)
		{
			BgSoundId = "sound_bg_main";
		}
		
		
		public override bool prepare ()
		{
			CareUIParam param = null;
			
			if (stateParam != null)
			{
				Hashtable stateParamHashtable = getHashtableForUI(stateParam, "CareUI");
				
				if (stateParamHashtable != null)
				{
					param = new CareUIParam(stateParamHashtable);
				}
				else if (stateParam is CareUIParam)
				{
					param = (CareUIParam)stateParam;			
				}
			}
			
			if (param == null)
			{
				param = new CareUIParam();
			}
			
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiCare");
			
			// From here on stateParam holds the typed param rather than the raw table or JSON.
			stateParam = param;
			
			return base.prepare();
		}
	}
}
