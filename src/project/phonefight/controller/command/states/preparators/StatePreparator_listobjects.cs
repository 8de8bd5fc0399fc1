/*
 * Prepares the object list state. It resolves a ListObjectsUIParam and stacks, all for
 * uiListObjects, the grouped sprite of each item that the items manager lists with no filter, plus
 * the player's skin sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.utils.parsing;

using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.view.ui.listobjects;
using com.nordevo.project.phonefight.model.item.dto;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_listobjects : StatePreparator
	{
		public StatePreparator_listobjects (object param) : base ("listobjects", param)
		{
			BgSoundId = "sound_bg_fight_loading";
		}
		
		
		public override bool prepare ()
		{
			ListObjectsUIParam param = null;
			
			if (stateParam != null)
			{
				Hashtable stateParamHashtable = getHashtableForUI(stateParam, "ListObjectsUI");

				if (stateParamHashtable != null)
				{
					param = new ListObjectsUIParam(stateParamHashtable);	
				}
				else if (stateParam is ListObjectsUIParam)
				{
					param = (ListObjectsUIParam)stateParam;			
				}
			}
			
			if (param == null)
			{
				param = new ListObjectsUIParam();
			}
			
			// The item list is fetched only while uiListObjects does not exist yet. Base prepare
			// would skip that UI anyway, so this avoids building a list whose assets would never
			// be submitted.
			if (isUiValidForStackAsset("uiListObjects"))
			{
				List<ItemDto> items = itemsManager.GetItems (ShopManager.Filter.None);
				
				// Each item contributes its grouped sprite, not its big or medium one.
				foreach (ItemDto item in items)
				{
					stackAsset(item.SpriteAssetIdGrouped.AssetID, "uiListObjects");
				}
			}
			
			//Stack les assets de skin du mobi principal
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiListObjects");
			
			stateParam = param;
			
			return base.prepare();
		}
	}
}
