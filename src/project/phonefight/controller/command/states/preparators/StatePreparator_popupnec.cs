/*
 * Prepares the NEC popup state by resolving a PopupNECParam from the "PopupNECUI" hashtable or
 * from stateParam itself. It then stacks the medium sprite of NecPack and, if present, of
 * NecPackFree under "uiPopupNEC".
 */
using System.Collections;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_popupnec : StatePreparator
	{
		public StatePreparator_popupnec(object param) : base("popupnec", param)
		{
		}

		override public bool prepare()
		{
			com.nordevo.project.phonefight.view.ui.popup.PopupNECParam p = null;
			if (stateParam != null)
			{
				Hashtable p_dataObj = getHashtableForUI(stateParam, "PopupNECUI");
				if (p_dataObj != null)
				{
					p = new com.nordevo.project.phonefight.view.ui.popup.PopupNECParam(p_dataObj);
				}
				else if (stateParam is com.nordevo.project.phonefight.view.ui.popup.PopupNECParam)
				{
					p = (com.nordevo.project.phonefight.view.ui.popup.PopupNECParam)stateParam;
				}
			}
			if (p == null)
			{
				// Without a param nothing is stacked, and the state reports ready without calling
				// base.prepare().
				return true;
			}
			stackAsset(p.NecPack.SpriteAssetIdMedium.AssetID, "uiPopupNEC");
			if (p.NecPackFree != null)
			{
				stackAsset(p.NecPackFree.SpriteAssetIdMedium.AssetID, "uiPopupNEC");
			}
			stateParam = p;

			return base.prepare();
		}
	}
}
