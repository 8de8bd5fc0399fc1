/*
 * Hosts the NEC popup as a UI state and manages its lifetime and the assets it needs. InitializeUI
 * records the previous state and creates the popup. After initialization, SetParams closes the
 * current popup and builds a new one from the new param. createNewPopup queues the packs' medium
 * sprite assets for loading; when they arrive, or live assets load, the popup's update lets
 * buttons replace their loaders. Closing cancels or releases that load. Coming from the fight
 * state, closing switches to searchfight instead of the default behaviour. PopupNECParam picks the
 * packs to offer from an explicit pack, the purchasable, the price or the price type, in that
 * order.
 */
using System;
using com.nordevo.fw.unity.utils;
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.gainandloss;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupNECUI : PopupUI
	{
		protected PopupNECParam uiParam;
		/// <summary>
		/// Set from StatesManager.PrevState in InitializeUI; onPopupClose switches on it.
		/// </summary>
		protected string idOfTheStateWeComeFrom;
		/// <summary>
		/// Non-null while the asset load is pending; onLocalAssetLoaded clears it, which makes
		/// destroyLoadedAssets release the assets rather than cancel the load.
		/// </summary>
		protected string localAssetLoadingId;
		protected List<string> localSpriteAssetIDs;

		public PopupNECUI()
		{
			Name = "PopupNECUI";
		}

		public override void SetParams(object param)
		{
			// A param of any other type leaves uiParam null, so createNewPopup then builds
			// nothing.
			uiParam = null;
			if (param is PopupNECParam)
			{
				uiParam = (PopupNECParam)param;
			}
			popupParam = uiParam;

			// Before InitializeUI has run, the param is only stored and the popup is built later.
			if (isInit && popup != null)
			{
				popup.RemoveNotifListener("popup_close_clicked", _onPopupCloseClicked);

				popup.Close();
				popup = null;
				createNewPopup();
			}
		}

		private void onLocalAssetLoaded(Notif n)
		{
			localAssetLoadingId = null;
			if (popup != null)
			{
				PopupNEC pNEC = popup as PopupNEC;
				pNEC.update();
			}
		}

		private void onLiveAssetsLoaded(Notif n)
		{
			if (popup != null)
			{
				PopupNEC pNEC = popup as PopupNEC;
				pNEC.update();
			}
		}

		private void createNewPopup()
		{
			if (uiParam != null)
			{
				// The free pack's asset is added only when that pack exists; the list is kept so
				// the same ids can be released on close.
				localSpriteAssetIDs = new List<string> { uiParam.NecPack.SpriteAssetIdMedium.AssetID };
				if (uiParam.NecPackFree != null)
				{
					localSpriteAssetIDs.Add(uiParam.NecPackFree.SpriteAssetIdMedium.AssetID);
				}


				localAssetLoadingId = MainScene.Scene.AssetsManager.StackAssetsForUisAndLoad(localSpriteAssetIDs, new List<string> { "uiPopupNEC" }, com.nordevo.fw.unity.utils.Priority.LOW, onLocalAssetLoaded);

				popup = new PopupNEC(uiParam);

				popup.ZLevel = ZSortLevel.POP_UP_NEC_LEVEL;
				// Only packs whose first gain targets strong currency or energy get the close
				// handler that sends a command to the native bridge.
				if (_isSimPack(uiParam.NecPack) || _isNrjPack(uiParam.NecPack))
				{
					popup.AddNotifListener("popup_close_clicked", _onPopupCloseClicked);
				}
				popup.Open();
				AddChild(popup);
			}
		}

		private bool _isSimPack(ShopPack sp)
		{
			if (sp == null)
			{
				return false;
			}
			if (sp.Gains == null || sp.Gains.Count < 1)
			{
				return false;
			}
			return sp.Gains[0].TargetPropId == "state.StrongCurrency";
		}

		private bool _isNrjPack(ShopPack sp)
		{
			if (sp == null)
			{
				return false;
			}
			if (sp.Gains == null || sp.Gains.Count < 1)
			{
				return false;
			}
			return sp.Gains[0].TargetPropId == "state.ActionNRJ";
		}

		private void _onPopupCloseClicked(Notif ntf)
		{
			string json = "{\"type\":\"ShowInterstitial\",\"param\":{\"hook\":\"NEC_SIM\"}}";
			MainScene.Scene.NativeBridge.CallNative(json);
		}

		protected override void onPopupClose(Notif n)
		{
			destroyLoadedAssets();
			// When the previous state was fight, the popup is closed here and the state switches
			// to searchfight instead of using the base close.
			switch (idOfTheStateWeComeFrom)
			{
				case "fight":
					if (popup != null)
					{
						popup.Close();
						popup = null;
					}
					DispatchNotif(new com.nordevo.project.phonefight.notif.SetStateNotif("NTF_CMD_SET_STATE", "searchfight", null));
					break;
				default:
					base.onPopupClose(n);
					break;
			}
		}

		public override void InitializeUI()
		{
			idOfTheStateWeComeFrom = StatesManager.PrevState;

			createNewPopup();

			isInit = true;
		}

		private void destroyLoadedAssets()
		{
			// A pending load is cancelled; a finished one is released with the same ids and UI tag
			// used to stack it. Clearing both fields afterwards makes a second call do nothing.
			if (localAssetLoadingId != null)
				MainScene.Scene.AssetsManager.CancelStackForUis(localAssetLoadingId);
			else if (localSpriteAssetIDs != null)
				MainScene.Scene.AssetsManager.ReleaseAssetsForUis(localSpriteAssetIDs, new List<string> { "uiPopupNEC" });

			localAssetLoadingId = null;
			localSpriteAssetIDs = null;
		}

		public override void Destroy()
		{
			destroyLoadedAssets();
			if (popup != null)
			{
				popup.RemoveNotifListener("popup_close_clicked", _onPopupCloseClicked);
			}
			base.Destroy();
		}

	}

	public class PopupNECParam : PopupParam
	{

		#region variables
		private IPurchasable purchasable;

		private IPrice price;
		private string priceType;
		private ShopPack necPack;
		private ShopPack necPackFree;
		#endregion

		#region constructors
		public PopupNECParam() : base()
		{
			initValues();
		}

		public PopupNECParam(Hashtable jsParam) : base()
		{
			initValues();
			FromHashtable(jsParam);
		}

		public PopupNECParam(string jsParam) : base()
		{
			initValues();
			FromJson(jsParam);
		}

		private com.nordevo.project.phonefight.model.db.DbManager dbManager
		{
			get { return MainScene.Scene.DbManager; }
		}
		#endregion

		#region getters/setters
		/// <summary>
		/// Replaces the base defaults with 10-unit side padding and a fixed 590 by 450 size. It
		/// runs twice on construction: once from the PopupParam constructor through virtual
		/// dispatch, and again from this class's constructor.
		/// </summary>
		override public void initValues()
		{
			base.initValues();
			IsClosable = true;
			PaddingLeft = 10;
			PaddingRight = 10;
			ForcedWidth = MobiDisplay.Get(590f);
			ForcedHeight = MobiDisplay.Get(450f);
		}

		public IPurchasable Purchasable
		{
			get
			{
				return purchasable;
			}
			set
			{
				purchasable = value;
				// Setting Purchasable also sets Price, which may in turn set PriceType; the value
				// must be non-null because its Price is read.
				Price = purchasable.Price;
			}
		}

		public IPrice Price
		{
			get
			{
				return price;
			}
			set
			{
				price = value;

				// Only a GainLoss price yields a type; any other IPrice leaves PriceType as it
				// was.
				if (price is GainLoss)
				{
					PriceType = (price as GainLoss).TargetPropId;
				}
			}
		}

		public string PriceType
		{
			get
			{
				return priceType;
			}
			set
			{
				priceType = value;
			}
		}

		/// <summary>
		/// Resolution order: the explicit pack, then a database lookup by purchasable, then by
		/// price, then by price type; null when none is set. This getter keeps no lookup result, so
		/// each read queries again.
		/// </summary>
		public ShopPack NecPack
		{
			get
			{
				if (necPack != null)
				{
					return necPack;
				}
				if (Purchasable != null)
				{
					return dbManager.GetNECShopItem(Purchasable);
				}
				if (Price != null)
				{
					return dbManager.GetNECShopItem(Price);
				}
				if ( PriceType != null )
				{
					return dbManager.GetNECShopItem(PriceType);
				}
				return null;
			}
			set
			{
				necPack = value;
			}
		}

		/// <summary>
		/// Follows the same order as NecPack but uses the free-pack lookups.
		/// </summary>
		public ShopPack NecPackFree
		{
			get
			{
				if (necPackFree != null)
				{
					return necPackFree;
				}
				if (Purchasable != null)
				{
					return dbManager.GetNECShopItemFree(Purchasable);
				}
				if (Price != null)
				{
					return dbManager.GetNECShopItemFree(Price);
				}
				if ( PriceType != null )
				{
					return dbManager.GetNECShopItemFree(PriceType);
				}
				return null;
			}
			set
			{
				necPackFree = value;
			}
		}
		#endregion
	}
}
