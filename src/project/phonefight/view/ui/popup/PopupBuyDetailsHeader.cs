/*
 * Builds the header band of the buy-details popup. The background is chosen from the details type:
 * daily, gold won, item won, pack won and family prompt each pick an asset, with item won and pack
 * won sharing one and gold won and family prompt sharing another. Other types leave AssetId unset.
 * The title is a wording string for daily and family prompt, otherwise the item's name when there
 * is an item.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.shared;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupBuyDetailsHeader : Container
	{
		public Shape bg;
		public TextField txt;
		
		public PopupBuyDetailsHeader(PopupBuyDetailsParam param)
		{
			bg = Pools.Shape.Create();

			if (param.DetailsType == PopupBuyDetailsParam.PopupBuyDetailsParamType.ITEM_DAILY)
				bg.AssetId = "popupbuydetails_header_daily";
			if (param.DetailsType == PopupBuyDetailsParam.PopupBuyDetailsParamType.ITEM_GOLD_WON)
				bg.AssetId = "popupbuydetails_header_gold";
			if (param.DetailsType == PopupBuyDetailsParam.PopupBuyDetailsParamType.ITEM_WON)
				bg.AssetId = "popupbuydetails_header_item";
			if (param.DetailsType == PopupBuyDetailsParam.PopupBuyDetailsParamType.PACK_WON)
				bg.AssetId = "popupbuydetails_header_item";
			if (param.DetailsType == PopupBuyDetailsParam.PopupBuyDetailsParamType.PROMPT_FAMILY)
				bg.AssetId = "popupbuydetails_header_gold";

			AddChild(bg);
			
			txt = Pools.TextField.Create("font_tekton_38");

			if (param.DetailsType == PopupBuyDetailsParam.PopupBuyDetailsParamType.ITEM_DAILY)
				txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_GAIN_DAILY_TITLE");
			else if (param.DetailsType == PopupBuyDetailsParam.PopupBuyDetailsParamType.PROMPT_FAMILY)
				txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_PROMPT_FAMILY_TITLE");
			else if (param.Item != null)
				txt.Text = param.Item.Name;

			// Centres the title on the background, then replaces its Y with a fixed 18 scaled
			// units, so only the horizontal centring is kept.
			UDisplay.align(txt, bg, DisplayAlign.Center).Y = MobiDisplay.Get(18);
			AddChild(txt);
		}
	}
}
