/*
 * Prepares the smart face state by resolving a SmartFaceParam from the "SmartFaceUI" hashtable or
 * from stateParam, then stacking the player's big skin assets under "uiMobiFace".
 */
using System.Collections;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_smartface : StatePreparator
	{
		public StatePreparator_smartface(object param) : base("smartface", param)
		{
		}

		override public bool prepare()
		{
			com.nordevo.project.phonefight.view.ui.smartface.SmartFaceParam p = null;
			// A null parameter makes prepare return false, while a parameter of any other type
			// returns true below; both skip base.prepare().
			if (stateParam == null)
			{
				return false;
			}
			if (stateParam != null)
			{
				Hashtable p_dataObj = getHashtableForUI(stateParam, "SmartFaceUI");
				if (p_dataObj != null)
				{
					p = new com.nordevo.project.phonefight.view.ui.smartface.SmartFaceParam(p_dataObj);
				}
				else if (stateParam is com.nordevo.project.phonefight.view.ui.smartface.SmartFaceParam)
				{
					p = (com.nordevo.project.phonefight.view.ui.smartface.SmartFaceParam)stateParam;
				}
			}
			if (p == null)
			{
				return true;
			}

			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiMobiFace");
			
			stateParam = p;

			return base.prepare();
		}
	}
}
