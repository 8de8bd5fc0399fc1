/*
 * Item picture for a shop footer. The constructor requests the item's medium sprite under the
 * "uiSmartFooter" UI tag. Once the sprite is loaded, the displayer builds a transparent 100-by-100
 * scaled frame, fits the sprite inside it and dispatches COMPLETE. Destroy cancels the request if
 * it is still pending.
 */
using UnityEngine;
using System.Collections.Generic;

using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.footer.impl;

using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.components;


using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;


namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterMilShopItemDisplayer : Container
	{
		private Shape bg;
		private Shape item;

		private string localAssetLoadingId;

		private AbstractFooterShop shopdata;
		private float forcedWidth;
		private float forcedHeight;

		public FooterMilShopItemDisplayer (AbstractFooterShop data) : base()
		{
			shopdata = data;
			forcedWidth = MobiDisplay.Get (100);
			forcedHeight = MobiDisplay.Get (100);

			// Requires shopdata.Item to be set; FooterMilShop only creates this displayer when it
			// is.
			localAssetLoadingId = MainScene.Scene.AssetsManager.StackAssetsForUisAndLoad(new List<string>{shopdata.Item.SpriteAssetIdMedium.AssetID}, new List<string>{"uiSmartFooter"}, Priority.LOW, onLocalAssetLoaded);
		}

		private void onLocalAssetLoaded(Notif n) {
			// The invisible background gives the container a fixed footprint whatever the sprite's
			// proportions.
			bg = Pools.Shape.Create (ColorMaterialManager.GetInstance ().GetMaterial(ColorEnum.ALPHA_ZERO), forcedWidth, forcedHeight);

			item = Pools.Shape.Create ();
			item.SpriteAssetID = shopdata.Item.SpriteAssetIdMedium;
			item.Width = forcedWidth;
			// Width is forced and the vertical scale is copied from the horizontal one, keeping
			// the sprite's aspect ratio, so its height may differ from the frame's 100 units.
			item.ScaleY = item.ScaleX;
			UDisplay.align (item, bg, DisplayAlign.Center);
			// Cleared so Destroy does not cancel a request that has already completed.
			localAssetLoadingId = null;

			AddChild (bg);
			AddChild (item);
			DispatchNotif (new Notif (Notif.COMPLETE));
		}

		override public void Destroy ()
		{
			if (item != null) {
				item.Destroy ();
				item = null;
			}

			if (bg != null) {
				bg.Destroy ();
				bg = null;
			}

			if (localAssetLoadingId != null) {
				MainScene.Scene.AssetsManager.CancelStackForUis (localAssetLoadingId);
				localAssetLoadingId = null;
			}

			base.Destroy ();
		}
	}
}
