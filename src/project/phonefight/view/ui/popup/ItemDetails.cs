/*
 * Builds the detail popup for a shop item and reacts to buy, equip, unequip, close and
 * family-prompt notifications. The constructor reads the item from the shop manager, picks title
 * and description text from the details type and pads the description to four lines. It then
 * places sections at a growing y offset: buttons, description, stat row, family strip, image with
 * promo badge, and finally either a title bar or a header message with a coin particle burst.
 * CheckBts shows at most one of the buy and equip buttons and is rerun after an immediate
 * purchase. A pending purchase locks the view and listens on the shop manager until a result or
 * error arrives. Helper classes draw the four stat cells and the row of items sharing a family.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.particles;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class ItemDetails : Container
	{
		/// <summary>
		/// Layout width used for every horizontal centering, as (WIDTH - child width) / 2.
		/// </summary>
		public float WIDTH = MobiDisplay.Get(610f);

		public Shape titleBg;
		public TextField titleTxt;
		public MobiTextField infosTxt;
		public MobiTextField headerTxt;
		public BuyBt buyBt;
		public EquipBt equipBt;
		public IShopItem item;
		public Shape img;
		public ParticulesEmitter emitter;
		private ItemDetailsCaracteristics caracteristics;
		private ItemDetailsFamilyDisplayer family;
		private PopupBuyDetailsParam detailsParam;
		private PopupBuyDetailsBullet promoBullet;
		/// <summary>
		/// Set only when PurchaseItem returns 1; it lets CheckBts switch to the family prompt
		/// instead of showing a button.
		/// </summary>
		private bool justOwned;

		public ItemDetails(PopupBuyDetailsParam param)
		{
			this.detailsParam = param;
			// The displayed item comes from the shop by ItemId. detailsParam.Item is read
			// separately, for the pack and family cases.
			this.item = MainScene.Scene.ShopManager.GetItem(this.detailsParam.ItemId);
			this.buyBt = new BuyBt(this.item);
			this.equipBt = new EquipBt();
			this.titleBg = Pools.Shape.Create(new object[]
			{
				"shared_popup_title_bg"
			});
			this.titleTxt = Pools.TextField.Create(new object[]
			{
				"font_tekton_38"
			});
			// The daily-gain type replaces the item name with a shared wording title.
			if (param.DetailsType != "PopupBuyDetailsParamTypeItemDaily")
			{
				this.titleTxt.Text = this.item.Name;
			}
			else
			{
				this.titleTxt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_GAIN_DAILY_TITLE");
			}
			this.infosTxt = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
			// For a won pack, the description becomes a generic pack message when any gain targets
			// an ItemDto or SkinItem. In every other case the item's own description is kept.
			if (detailsParam.DetailsType != "PopupBuyDetailsParamTypePackWon")
			{
				this.infosTxt.Text = this.item.Desc;
			}
			else if(detailsParam.Item is ShopPack)
			{
				bool isPackContainingItem = false;
				ShopPack pack = detailsParam.Item as ShopPack;
				if(pack.Gains != null)
				{
					foreach (var gain in pack.Gains)
					{
						if(gain.Target is ItemDto || gain.Target is SkinItem)
						{
							isPackContainingItem = true;
							break;
						}
					}
				}
				if(isPackContainingItem) this.infosTxt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_GAIN_PACK_MESSAGE_DETAILS");
				else this.infosTxt.Text = this.item.Desc;
			}
			else
			{
				this.infosTxt.Text = this.item.Desc;
			}

			// Pads the description to at least four lines so its height stays steady. For example,
			// a 1-line text gets 3 newlines appended; text with 4 or more lines is left as is.
			if(this.infosTxt.NumLines < 4) { for(int i = 4 - this.infosTxt.NumLines; i >  0; i--) { this.infosTxt.Text += "\n"; } }

			this.promoBullet = new PopupBuyDetailsBullet(this.item);

			this.headerTxt = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);

			this.img = Pools.Shape.Create();
			this.img.SpriteAssetID = this.item.SpriteAssetIdBig;
			// Only equipment items (ItemDto) get a stat row; for other items caracteristics stays
			// null and later steps skip it.
			if (this.item is ItemDto)
			{
				this.caracteristics = new ItemDetailsCaracteristics((ItemDto)this.item);
			}
			// Running vertical offset: each placed section adds its height or a fixed scaled gap
			// to it.
			float y = 0f;
			// Buttons are laid out when there is no header, and also for the family prompt even if
			// a header exists. Both buttons are centered, although CheckBts adds at most one, and
			// a scaled 90 is reserved for them.
			if(!this.detailsParam.HasHeader || this.detailsParam.DetailsType == "PopupBuyDetailsParamTypePromptFamily")
			{
				this.CheckBts();
				this.equipBt.X = (this.WIDTH - this.equipBt.Width) / 2f;
				this.buyBt.X = (this.WIDTH - this.buyBt.Width) / 2f;
				y += MobiDisplay.Get(90f);
			}
			// The family prompt shows no description and adds only 30. The daily type also hides
			// the description but reserves 100.
			if(this.detailsParam.DetailsType == "PopupBuyDetailsParamTypePromptFamily")
			{
				y += MobiDisplay.Get(30);
			}
			else if(this.detailsParam.DetailsType != "PopupBuyDetailsParamTypeItemDaily")
			{
				this.infosTxt.X = (this.WIDTH - this.infosTxt.Width) / 2f;
				this.infosTxt.Y = y;
				y += this.infosTxt.Height + MobiDisplay.Get(10f);
				AddChild(this.infosTxt);
			}
			else
			{
				y += MobiDisplay.Get(100);
			}
			// The stat row appears only without a header and takes a fixed scaled 70.
			if (this.caracteristics != null && !this.detailsParam.HasHeader)
			{
				this.caracteristics.X = (this.WIDTH - this.caracteristics.Width) / 2f;
				this.caracteristics.Y = y;
				y += MobiDisplay.Get(70f);
				AddChild(this.caracteristics);
			}
			// The family strip replaces the image in the family prompt and reserves a scaled 180.
			if(this.detailsParam.DetailsType == "PopupBuyDetailsParamTypePromptFamily")
			{
				this.family = new ItemDetailsFamilyDisplayer(this.detailsParam);
				this.family.X = (WIDTH - this.family.Width) / 2f;
				this.family.Y = y;
				y += MobiDisplay.Get(180f);
				AddChild(this.family);
			}
			// The image and promo badge appear for every type except the family prompt. The badge
			// sits at the image's top-right corner, raised by a scaled 100.
			if (this.detailsParam.DetailsType != "PopupBuyDetailsParamTypePromptFamily")
			{
				this.img.X = (this.WIDTH - this.img.Width) / 2f;
				this.img.Y = y;
				this.AddChild(this.img);
				y += this.img.Height + MobiDisplay.Get(20f);
				UDisplay.juxt(this.promoBullet, this.img, DisplayAlign.TopRight).Y -= MobiDisplay.Get(100);
				this.AddChild(this.promoBullet);
			}
			// Title bar and header message are mutually exclusive: the title bar is shown without
			// a header, the header text with one.
			if(!this.detailsParam.HasHeader)
			{
				this.titleBg.X = (this.WIDTH - this.titleBg.Width) / 2f;
				this.titleBg.Y = y;
				UDisplay.align(this.titleTxt, this.titleBg, DisplayAlign.Center);
				this.AddChild(this.titleBg);
				this.AddChild(this.titleTxt);
			}
			if(this.detailsParam.HasHeader)
			{
				this.headerTxt.Text = this.detailsParam.HeaderMessage;
				this.headerTxt.X = (this.WIDTH - this.headerTxt.Width) / 2f;
				this.headerTxt.Y = y;
				this.AddChild(this.headerTxt);
			}
			if(this.detailsParam.HasHeader)
			{
				// Coin particle burst at the image center. AutoDestroy is set so the emitter is
				// removed when it ends.
				this.emitter = new ParticulesEmitter("shared", 50);
				this.emitter.Name = "EM PopupBuyDetails";
				this.emitter.X = this.img.X + this.img.Width / 2f;
				this.emitter.Y = this.img.Y + this.img.Height / 2f;
				this.emitter.AutoDestroy = true;
				this.emitter.AddSpriteId("shared_icon_coin");
				this.AddChild(this.emitter);
				this.emitter.Start(new RotationalDiffusionBehavior(false));
			}
			// These notifications drive every user action; each handler below ends by closing the
			// popup except the buy and prompt paths.
			this.AddNotifListener("popup_buy_details_try_buy", new NotifHandler(this.onTryBuy));
			this.AddNotifListener("popup_buy_details_try_equip", new NotifHandler(this.onTryEquip));
			this.AddNotifListener("popup_buy_details_try_unequip", new NotifHandler(this.onTryUnEquip));
			this.AddNotifListener("popup_buy_details_try_close", new NotifHandler(this.onTryClose));
			this.AddNotifListener("popup_buy_details_prompt_family", new NotifHandler(this.onPromptFamily));
		}

		private ShopManager shopManager
		{
			get
			{
				return MainScene.Scene.ShopManager;
			}
		}

		private ItemsManager itemsManager
		{
			get
			{
				return MainScene.Scene.ItemsManager;
			}
		}

		/// <summary>
		/// Force-closes this popup and reopens the secondary popup state with the same param object
		/// switched to the family type. The new instance then builds the family layout from it.
		/// </summary>
		private void onPromptFamily (Notif n)
		{
			DispatchNotif( new Notif("force_close_popup", true) );
			this.detailsParam.DetailsType = "PopupBuyDetailsParamTypePromptFamily";
			MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetailsbis", this.detailsParam));
		}

		/// <summary>
		/// Removes both buttons first so a rerun after purchase does not leave an old button. At
		/// most one button is then added.
		/// </summary>
		private void CheckBts ()
		{
			DebugUtils.Channel("missionJordan").LogError("CheckBts : " + item.Id);
			DebugMM.ALSAREX.LogError( this.item.IsOwned );
			
			this.RemoveChild( this.buyBt );
			this.RemoveChild( this.equipBt );
			if (this.detailsParam.DetailsType == "PopupBuyDetailsParamTypePromptFamily") {
				this.equipBt.Action = EquipBt.EquipBtActions.GotoFamily;
				this.AddChild(this.equipBt);
			} else if (justOwned && MainScene.Scene.ShopManager.IsTheOnlyOwnedItemInFamily(detailsParam.ItemId) && MainScene.Scene.MobiManager.MobiState.OwnedItems != null && MainScene.Scene.MobiManager.MobiState.OwnedItems.Count >= 4) {
				DispatchNotif(new Notif("popup_buy_details_prompt_family", true));
			} else if (!this.item.IsOwned) {
				this.AddChild(this.buyBt);
			} else if (this.detailsParam.DetailsType == "PopupBuyDetailsParamTypePromptFamily") {
				this.equipBt.Action = EquipBt.EquipBtActions.GotoFamily;
				this.AddChild(this.equipBt);
			}
			else if (!MainScene.Scene.MobiManager.MobiState.IsEquipedWith(this.item.Id))
			{
				if (this.item is ItemDto)
				{
					if (MainScene.Scene.MobiManager.MobiState.EquipmentPotentialSlotIdForChange != -1)
					{
						this.equipBt.Action = EquipBt.EquipBtActions.Equip;
						this.AddChild(this.equipBt);
					}
					else
					{
						this.equipBt.Action = EquipBt.EquipBtActions.EquipNoMoreSlot;
						this.AddChild(this.equipBt);
					}
				}
				else
				{
				}
			}
			else
			{
				// Owned and equipped: the equip button's action depends on the details type. For
				// the equipment type, Unequip is offered only with more than 4 owned items (5
				// does, 4 gives Congrate).
				switch (this.detailsParam.DetailsType)
				{
					case "PopupBuyDetailsParamTypeItemEquipment":
						if (MainScene.Scene.MobiManager.MobiState.OwnedItems != null && MainScene.Scene.MobiManager.MobiState.OwnedItems.Count > 4)
						{
							this.equipBt.Action = EquipBt.EquipBtActions.Unequip;
						}
						else
						{
							this.equipBt.Action = EquipBt.EquipBtActions.Congrate; ;
						}
						break;
					case "PopupBuyDetailsParamTypeItemGotoEquipment":
						this.equipBt.Action = EquipBt.EquipBtActions.GotoEquipment;
						break;
					default:
						this.equipBt.Action = EquipBt.EquipBtActions.Congrate;
						break;
				}
				this.AddChild(this.equipBt);
			}
		}

		/// <summary>
		/// PurchaseItem returning 1 means bought at once and 0 means pending. Any other value
		/// leaves the popup unchanged.
		/// </summary>
		private void onTryBuy(Notif n)
		{
			DebugUtils.Channel("missionJordan").LogError("onTryBuy : " + this.item.Id);

			int purchaseResult = this.shopManager.PurchaseItem(this.item);
			if (purchaseResult == 1)
			{
				justOwned = true;
				if (this.item is ItemDto)
				{
					// If a won gold item is waiting to be shown, this popup is replaced by one for
					// that gold item with the same after-close state. That item is released from
					// the waiting list only after the new popup is requested. Otherwise the
					// buttons are recomputed with justOwned set.
					if (MainScene.Scene.ItemsManager.HasWonGoldItemToPrompt)
					{
						string itemId = MainScene.Scene.ItemsManager.NextWonGoldItemToPrompt.Id;
						PopupBuyDetailsParam newParam = new PopupBuyDetailsParam();
						newParam.DetailsType = "PopupBuyDetailsParamTypeItemGold";
						newParam.ItemId = itemId;
						newParam.AfterCloseStateId = this.detailsParam.AfterCloseStateId;
						DispatchNotif( new Notif("force_close_popup", true) );
						MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetailsbis", newParam));
						MainScene.Scene.ItemsManager.ReleaseWonGoldItemToPrompt(itemId);
					}
					else
					{
						CheckBts();
					}
				}
				else
				{
					// Non-equipment purchases close the popup at once.
					DispatchNotif(new Notif("close_popup", true));
				}
			}
			if (purchaseResult == 0)
			{
				// Locks the view under this purchase id and listens on the shop manager. Both
				// handlers below unlock the view under the same id and unsubscribe.
				SetStateNotif setState = new SetStateNotif("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", ("PopupBuyDetails_ITEM_ASYNCH_PURCHASE"));
				MainScene.Scene.DispatchNotif(setState);
				this.shopManager.AddNotifListener("onAsynchPruchaseErrorNTF", new NotifHandler(this.onAsynchPurchaseError));
				this.shopManager.AddNotifListener("onAsynchPruchaseResultNTF", new NotifHandler(this.onAsynchPurchaseResult));
			}
		}

		/// <summary>
		/// On error the popup stays open after unlocking. On a result it is closed.
		/// </summary>
		private void onAsynchPurchaseError(Notif n)
		{
			SetStateNotif setState = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", ("PopupBuyDetails_ITEM_ASYNCH_PURCHASE"));
			MainScene.Scene.DispatchNotif(setState);
			this.shopManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", new NotifHandler(this.onAsynchPurchaseError));
			this.shopManager.RemoveNotifListener("onAsynchPruchaseResultNTF", new NotifHandler(this.onAsynchPurchaseResult));
		}

		private void onAsynchPurchaseResult(Notif n)
		{
			SetStateNotif setState = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", ("PopupBuyDetails_ITEM_ASYNCH_PURCHASE"));
			MainScene.Scene.DispatchNotif(setState);
			this.shopManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", new NotifHandler(this.onAsynchPurchaseError));
			this.shopManager.RemoveNotifListener("onAsynchPruchaseResultNTF", new NotifHandler(this.onAsynchPurchaseResult));
			DispatchNotif(new Notif("close_popup", true)); 
		}

		/// <summary>
		/// Equips into the candidate slot only when it is not -1. Then the optional close JSON
		/// action runs and the popup closes.
		/// </summary>
		private void onTryEquip(Notif n)
		{
			int idSlot = MainScene.Scene.MobiManager.MobiState.EquipmentPotentialSlotIdForChange;
			if(idSlot != -1) { bool result = MainScene.Scene.MobiManager.MobiState.EquipWithItemAtSlot(this.item.Id, idSlot); }
			if (this.detailsParam.CloseTouchJson != null)
			{
				DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, this.detailsParam.CloseTouchJson));
			}
			this.DispatchNotif(new Notif("close_popup", true));
		}

		/// <summary>
		/// A successful unequip removes the button and sends the player to "listobjects" after
		/// close. The close JSON action and closing happen either way.
		/// </summary>
		private void onTryUnEquip(Notif n)
		{
			if (MainScene.Scene.MobiManager.MobiState.UnEquipItem(this.item.Id))
			{
				this.RemoveChild(this.equipBt);
				detailsParam.AfterCloseStateId = "listobjects";
			}
			if (this.detailsParam.CloseTouchJson != null)
			{
				DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, this.detailsParam.CloseTouchJson));
			}
			this.DispatchNotif(new Notif("close_popup", true));
		}

		private void onTryClose(Notif n)
		{
			if (this.detailsParam.CloseTouchJson != null)
			{
				DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, this.detailsParam.CloseTouchJson));
			}
			this.DispatchNotif(new Notif("close_popup", true));
		}

		/// <summary>
		/// Unsubscribes from the shop manager in case a purchase is still pending. Then it destroys
		/// each owned part and nulls it, so a repeated call skips them. The emitter is stopped
		/// before it is destroyed.
		/// </summary>
		public override void Destroy()
		{
			MainAlsarex.Debug("Destroy PopuBuyDetails");

			this.shopManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", new NotifHandler(this.onAsynchPurchaseError));
			this.shopManager.RemoveNotifListener("onAsynchPruchaseResultNTF", new NotifHandler(this.onAsynchPurchaseResult));
			if (titleBg != null)
			{
				titleBg.Destroy();
				titleBg = null;
			}
			if (titleTxt != null)
			{
				titleTxt.Destroy();
				titleTxt = null;
			}
			if (infosTxt != null)
			{
				infosTxt.Destroy();
				infosTxt = null;
			}
			if (headerTxt != null)
			{
				headerTxt.Destroy();
				headerTxt = null;
			}
			if (buyBt != null)
			{
				buyBt.Destroy();
				buyBt = null;
			}
			if (img != null)
			{
				img.Destroy();
				img = null;
			}
			if (equipBt != null)
			{
				equipBt.Destroy();
				equipBt = null;
			}
			if (caracteristics != null)
			{
				caracteristics.Destroy();
				caracteristics = null;
			}
			if(emitter != null)
			{
				emitter.Stop();
				emitter.Destroy();
				emitter = null;
			}
			if(promoBullet != null)
			{
				promoBullet.Destroy();
				promoBullet = null;
			}
			base.Destroy();
		}
	}
	/// <summary>
	/// Row of four stat cells (power, resistance, agility, intelligence), spaced a scaled 120
	/// apart. Each cell starts at 0 and is then overwritten by the item's use effects.
	/// </summary>
	public class ItemDetailsCaracteristics : Container
	{
		public Shape bg;

		public Container details;

		public ItemDetailsCaracteristics(ItemDto item)
		{
			List<string> TargetPropIds = new List<string> { "state.RealPower", "state.RealResistance", "state.RealAgility", "state.RealIntelligence" };
			Dictionary<string, ItemDetailsSkill> all = new Dictionary<string, ItemDetailsSkill>();
			this.details = Pools.Container.Create();
			this.AddChild(this.details);
			int i = 0;
			foreach (string TargetPropId in TargetPropIds)
			{
				ItemDetailsSkill skill = new ItemDetailsSkill(TargetPropId);
				all[TargetPropId]= skill;
				skill.X = i * MobiDisplay.Get(120f);
				this.details.AddChild(skill);
				i++;
			}
			// Every use effect must target one of the four ids, or the dictionary indexer throws
			// KeyNotFoundException. Two effects on the same stat overwrite each other, so the last
			// one wins.
			foreach (GainLoss step in item.UseEffects)
			{
				all[step.TargetPropId].Update(step);
			}
		}
	}

	/// <summary>
	/// One stat cell: an icon with its numeric value placed to the right.
	/// </summary>
	public class ItemDetailsSkill : Container
	{
		public float btWidth = MobiDisplay.Get(110f);

		public float btHeight = MobiDisplay.Get(80f);

		public Shape iconSkill;
		public TextField txtSkill;
		
		/// <summary>
		/// Creates pooled parts only; they become children when SetIcon and SetValue run.
		/// </summary>
		public ItemDetailsSkill()
		{
			this.iconSkill = Pools.Shape.Create();
			this.txtSkill = Pools.TextField.Create(new object[]
			{
				"font_tekton_38"
			});
		}

		public ItemDetailsSkill(GainLoss g) : this()
		{
			Update(g);
		}

		public ItemDetailsSkill(string targetPropId) : this()
		{
			SetIcon(targetPropId);
			SetValue(0);
		}

		/// <summary>
		/// An unknown id leaves the icon's asset unchanged. The icon is added as a child on every
		/// call.
		/// </summary>
		public void SetIcon(string targetPropId)
		{
			switch (targetPropId)
			{
				case "state.RealPower":
					this.iconSkill.AssetId = "shared_icon_power";
					break;
				case "state.RealResistance":
					this.iconSkill.AssetId = "shared_icon_resistance";
					break;
				case "state.RealAgility":
					this.iconSkill.AssetId = "shared_icon_agility";
					break;
				case "state.RealIntelligence":
					this.iconSkill.AssetId = "shared_icon_intelligence";
					break;
			}
			this.AddChild(this.iconSkill);
		}
		public void SetValue(int v)
		{
			this.txtSkill.Text = v.ToString();
			this.AddChild(this.txtSkill);
			// Value text is placed a scaled 4 to the right of the icon's width, so the icon must
			// be set first for correct spacing.
			this.txtSkill.X = this.iconSkill.Width + MobiDisplay.Get(4);
		}
		public void Update(GainLoss g)
		{
			// A null effect leaves the cell as it was.
			if (g == null)
			{
				return;
			}

			SetIcon(g.TargetPropId);
			SetValue(g.GainValueToInt);
		}

		public override void Destroy()
		{
			if (this.iconSkill != null)
			{
				this.iconSkill.Destroy();
				this.iconSkill = null;
			}
			if (this.txtSkill != null)
			{
				this.txtSkill.Destroy();
				this.txtSkill = null;
			}
			base.Destroy();
		}
	}
	/// <summary>
	/// One ItemDisplayer per item in param.Item's family, a scaled 152 apart. param.Item must be an
	/// ItemDto, otherwise the cast yields null and reading FamiliyId throws.
	/// </summary>
	public class ItemDetailsFamilyDisplayer : Container
	{
		public ItemDetailsFamilyDisplayer(PopupBuyDetailsParam param)
		{
			List<ItemDto> allInSameFamily = MainScene.Scene.ShopManager.GetItemsForFamily((param.Item as ItemDto).FamiliyId);
			for (int i = 0; i < allInSameFamily.Count; i++)
			{
				ItemDisplayer itemDisplay = new ItemDisplayer();
				itemDisplay.ItemID = allInSameFamily[i].Id;
				// An item is marked rare only when it is neither visible in the shop, nor gold,
				// nor owned.
				itemDisplay.IsRare = !(MainScene.Scene.ItemsManager.IsVisibleInShop(allInSameFamily[i]) || allInSameFamily[i].IsGold || allInSameFamily[i].IsOwned);
				itemDisplay.X = i * MobiDisplay.Get(152);
				this.AddChild(itemDisplay);
			}
		}
	}
}
