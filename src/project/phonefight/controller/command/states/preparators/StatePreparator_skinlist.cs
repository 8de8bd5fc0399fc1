/*
 * Prepares the skin list state with the main background sound. It resolves a SkinListUIParam,
 * creating a default one if none is found, and stacks the player's big skin assets under
 * "uiMobiFace". When "uiSkinList" accepts stacking, it also stacks the grouped sprite of each skin
 * item in category p.SkinCatId.
 */
using System.Collections;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_skinlist : StatePreparator
	{
		public StatePreparator_skinlist(object param) : base("skinlist", param)
		{
			BgSoundId = "sound_bg_main";
		}

		override public bool prepare()
		{
			com.nordevo.project.phonefight.view.ui.skins.list.SkinListUIParam p = null;
			if (stateParam != null)
			{
				Hashtable p_dataObj = getHashtableForUI(stateParam, "SkinListUI");
				if (p_dataObj != null)
				{
					p = new com.nordevo.project.phonefight.view.ui.skins.list.SkinListUIParam(p_dataObj);
				}
				else if (stateParam is com.nordevo.project.phonefight.view.ui.skins.list.SkinListUIParam)
				{
					p = (com.nordevo.project.phonefight.view.ui.skins.list.SkinListUIParam)stateParam;
				}
			}
			if (p == null)
			{
				// With a default param, its SkinCatId decides which category is stacked below.
				p = new com.nordevo.project.phonefight.view.ui.skins.list.SkinListUIParam();
			}


			// These assets go to "uiMobiFace", not to the list UI, so they are stacked whatever
			// the "uiSkinList" check decides.
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiMobiFace");

			if (isUiValidForStackAsset("uiSkinList"))
			{
				List<com.nordevo.project.phonefight.model.skins.SkinItem> skinItems = 
					skinManager.GetSkinItemsForCateg(p.SkinCatId);
				foreach (com.nordevo.project.phonefight.model.skins.SkinItem skinItem in skinItems)
				{
					stackAsset(skinItem.SpriteAssetIdGrouped.AssetID, "uiSkinList");
				}
			}

			stateParam = p;

			return base.prepare();
		}
	}
}
