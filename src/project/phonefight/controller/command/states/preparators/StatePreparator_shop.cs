/*
 * Prepares the shop state with the main background sound. It resolves a ShopUIParam, creating a
 * default one if none is found, and stacks the grouped sprites of the shop's items and the
 * player's big skin assets under "uiShop". It stores the typed param before calling
 * base.prepare().
 */
using System.Collections;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_shop : StatePreparator
	{
		public StatePreparator_shop(object param) : base("shop", param)
		{
			BgSoundId = "sound_bg_main";
		}

		override public bool prepare()
		{
			com.nordevo.project.phonefight.view.ui.shop.ShopUIParam p = null;
			if (stateParam != null)
			{
				Hashtable p_dataObj = getHashtableForUI(stateParam, "ShopUI");
				if (p_dataObj != null)
				{
					p = new com.nordevo.project.phonefight.view.ui.shop.ShopUIParam(p_dataObj);
				}
				else if (stateParam is com.nordevo.project.phonefight.view.ui.shop.ShopUIParam)
				{
					p = (com.nordevo.project.phonefight.view.ui.shop.ShopUIParam)stateParam;
				}
			}
			if (p == null)
			{
				p = new com.nordevo.project.phonefight.view.ui.shop.ShopUIParam();
			}


			// The item list is fetched and stacked only when isUiValidForStackAsset accepts
			// "uiShop"; the skin assets below are stacked either way.
			if (isUiValidForStackAsset("uiShop"))
			{
				List<com.nordevo.project.phonefight.model.item.dto.ItemDto> dtos = itemsManager.GetItems(
					com.nordevo.project.phonefight.model.shop.ShopManager.Filter.None
					);
				foreach (com.nordevo.project.phonefight.model.item.dto.ItemDto dto in dtos)
				{
					stackAsset(dto.SpriteAssetIdGrouped.AssetID, "uiShop");
				}
			}

			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiShop");
			stateParam = p;

			return base.prepare();
		}
	}
}
