/*
 * Prepares the mobis list state. A MobisListUIParam comes from the MobisListUI entry, an existing
 * typed param or a default, and the player's big skin sprites are stacked for uiMobisList.
 */
using UnityEngine;
using System.Collections;
using com.nordevo.project.phonefight.view.ui.friendslist;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_mobislist : StatePreparator
	{
		public StatePreparator_mobislist (object param) : base ("mobislist", param)
		{
			BgSoundId = "sound_bg_fight_loading";
		}
		
		public override bool prepare ()
		{
			MobisListUIParam param = null;
			
			if (stateParam != null)
			{
				Hashtable stateParamHashtable = getHashtableForUI(stateParam, "MobisListUI");

				if (stateParamHashtable != null)
				{
					param = new MobisListUIParam(stateParamHashtable);
				}
				else if (stateParam is MobisListUIParam)
				{
					param = (MobisListUIParam)stateParam;			
				}
			}
			
			if (param == null)
			{
				param = new MobisListUIParam();
			}
			
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiMobisList");
			
			// Storing the typed param means a repeated prepare call reuses it through the type
			// check.
			stateParam = param;
			
			return base.prepare();
		}
	}
}
