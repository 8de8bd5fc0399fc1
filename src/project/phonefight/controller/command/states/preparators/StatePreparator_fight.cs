/*
 * Prepares the fight state with the fight background sound. A FightUIParam is taken from the
 * FightUI entry, reused if already typed, or created empty, and only the player's own skin assets
 * are stacked for uiFight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.ui.mobis;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_fight : StatePreparator
	{
		public StatePreparator_fight (object param) : base ("fight", param)
		{
			BgSoundId = "sound_bg_fight";
		}
		
		
		public override bool prepare ()
		{
			FightUIParam param = null;
			
			if (stateParam != null)
			{
				Hashtable stateParamHashtable = getHashtableForUI(stateParam, "FightUI");

				if (stateParamHashtable != null)
				{
					param = new FightUIParam(stateParamHashtable);
				} 
				else if (stateParam is FightUIParam)
				{
					param = (FightUIParam)stateParam;
				}
			}
			
			// A missing or unusable param still opens the fight, with a default FightUIParam
			// rather than a failure.
			if (param == null)
			{
				param = new FightUIParam();
			}

			//Stack les assets de skin du mobi principal
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiFight");
			
			stateParam = param;
			
			return base.prepare();
		}
	}
}
