/*
 * Prepares the awakening state. The param comes from the AwakeningUI entry of a table or JSON,
 * from an AwakeningUIParam already built, or from a default, and the player's big skin sprites are
 * stacked for uiMobiFace.
 */
using UnityEngine;
using System.Collections;
using com.nordevo.project.phonefight.view.ui.awakening;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_awakening : StatePreparator
	{
		/// <summary>
		/// Sets no background sound, so BgSoundId stays empty.
		/// </summary>
		public StatePreparator_awakening (object param) : base ("awakening", param)
		{
		
		}
		
		
		public override bool prepare ()
		{
			AwakeningUIParam param = null;
			
			if (stateParam != null)
			{
				Hashtable stateParamHashtable = getHashtableForUI(stateParam, "AwakeningUI");
			
				if (stateParamHashtable != null)
				{
					param = new AwakeningUIParam(stateParamHashtable);
				}
				else if (stateParam is AwakeningUIParam)
				{
					param = (AwakeningUIParam)stateParam;							
				} 
			}
			
			if (param == null)
			{
				param = new AwakeningUIParam();
			} 
			
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiMobiFace");
			
			stateParam = param;
			
			return base.prepare();
		}
	}
}
