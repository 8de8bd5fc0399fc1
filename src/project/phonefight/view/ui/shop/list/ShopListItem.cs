/*
 * Renders one shop row in a scrolling list from the IShopItem held in the row's data. A tap on its
 * picture or price button opens a details popup or buys the item directly. The constructor builds
 * the display pieces once. Each updateData call then only adds, removes and repositions those
 * pieces, and it creates the lock strip and lock icon on first need and keeps them. The row also
 * listens to the shop manager for 'new' flag changes, and Destroy drops that listener and the tap
 * listeners before releasing the pieces.
 */
using UnityEngine;
using com.nordevo.fw.unity;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.shop.list.elements;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.view.ui.shop.list
{
	public class ShopListItem : ScrollerItem
	{	
		protected TextField tfName;
		protected PriceInfos priceInfos;
		/// <summary>
		/// Current item, cast from data[0] in updateData; it is null until the first update, which
		/// is why updateBg and updateNew check it.
		/// </summary>
		protected IShopItem itemDto;
		protected Shape item;
		protected Shape iconLock;		
		protected ItemDisplayerStrip strip;
		protected Shape bg;
		protected Shape sideBg;
		protected Container bgContainer;
		protected Bullet newBullet;

		public ShopListItem():base()
		{
			initBg();
			initName();	

			// Built after initBg because its Y is derived from bg.Height, leaving a five-unit
			// scaled margin below the price block.
			priceInfos = new PriceInfos();
			// PriceInfos lays its content out at negative X, so putting its origin at the scene
			// width pins it to the right edge.
			priceInfos.X = MainScene.WIDTH;
			priceInfos.Y = this.bg.Height - priceInfos.Height - MobiDisplay.Get(5);
			priceInfos.Bg.Interactive = true;
			// The price button and the picture share touchUpHandler, so tapping either one acts
			// the same way.
			priceInfos.Bg.AddNotifListener(BtNotif.ACTIVATE, touchUpHandler);
			AddChild(priceInfos);

			item = Pools.Shape.Create();
			item.ForcedZValue = -600;
			item.Interactive = true;
			item.AddNotifListener(TouchNotif.UP, touchUpHandler);			
			AddChild(item);
			
			// Built once here but added to the row only by updateNew, when the item is flagged
			// new.
			newBullet = new Bullet(MobiString.GetString("txt_shared_wording","WORD_NEW"), Orientation.Right);
			newBullet.ForcedZValue = -800;
			// Shop manager notifications refresh the badge without a full updateData; Destroy
			// removes this listener.
			MainScene.Scene.ShopManager.AddNotifListener("ON_ITEM_NEW_CHANGED", onUpdateNew);
		}

		protected override void updateData ()
		{
			itemDto = (IShopItem)data[0];

			// With no grouped sprite the picture is hidden.
			if (itemDto.SpriteAssetIdGrouped != null)
			{
				AddChild(item);
				item.SpriteAssetID = itemDto.SpriteAssetIdGrouped;
				// Centres the picture in a 126-unit scaled square; for example, with
				// MobiDisplay.Get(126) at 126 and a picture 100 wide, X is 13.
				item.X = (MobiDisplay.Get(126f)-item.Width)*0.5f;
				item.Y = (MobiDisplay.Get(126f)-item.Height)*0.5f;
			}
			else
			{
				RemoveChild(item);
			}

			tfName.Text = itemDto.Name;

			// Owned items show no price and no lock strip or icon.
			if (itemDto.IsOwned)
			{
				RemoveChild(priceInfos);

				if (iconLock != null)
					RemoveChild(iconLock);

				if (strip != null)
					RemoveChild(strip);
			}
			else
			{
				// Locked items show a level strip and a lock icon instead of a price.
				if (itemDto.IsLocked)
				{		
					RemoveChild(priceInfos);
					
					// The strip and lock icon are created on first need and then kept, so a
					// recycled row reuses them.
					if (strip == null)
					{
						strip = new ItemDisplayerStrip(MobiString.GetString("txt_shared_wording","WORD_BUY"), ColorEnum.ALPHA_ZERO, "font_tekton_25");
						strip.ForcedZValue = -700;
						strip.X = MainScene.WIDTH - strip.Width - MobiDisplay.Get(15);
						strip.Y = MobiDisplay.Get(15);
					}

					strip.Text = MobiString.GetString("txt_shared_wording","WORD_LEVEL")+" "+itemDto.UnlockingLevelIndex;
					AddChild(strip);
					
					if (iconLock == null)
					{
						iconLock = Pools.Shape.Create("shared_icon_lock");
						iconLock.ForcedZValue =-800;
					}
				
					// UDisplay.juxt places the lock icon against the strip using DisplayAlign.Top,
					// and the returned object's Y is then offset by ten scaled units.
					UDisplay.juxt(iconLock, strip, DisplayAlign.Top).Y += MobiDisplay.Get(10);
					AddChild(iconLock);
				}
				else
				{
					AddChild(priceInfos);
					// Assigning ItemDto makes PriceInfos recompute its layout for this item.
					priceInfos.ItemDto = itemDto;	
					
					if (iconLock != null)
						RemoveChild(iconLock);
					
					if (strip != null)
						RemoveChild(strip);
				}
			}
			
			// Runs after the name text is set, because updateNew positions the badge from
			// tfName.Width.
			updateBg();
			updateNew();
		}	

		private void initBg()
		{
			bgContainer = Pools.Container.Create();
			AddChild(bgContainer);

			sideBg = Pools.Shape.Create("shop_entry_bg");
			sideBg.ForcedZValue = -500;
			bgContainer.AddChild(sideBg);

			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), MobiDisplay.Get(620), MobiDisplay.Get(132));
			bg.X = sideBg.Width;
			bg.ForcedZValue=-480;
			bgContainer.AddChild(bg);

			Shape liseret = Pools.Shape.Create("shop_entry_liseret");
			liseret.ForcedZValue = -500;
			liseret.X = MobiDisplay.Get(124);
			bgContainer.AddChild(liseret);

			bgContainer.X = MainScene.WIDTH - bgContainer.Width;
		}

		/// <summary>
		/// Locked rows get a grey fill that spans the whole scene width from X 0 and lose the side
		/// piece; other rows get a white fill 620 scaled units wide that starts right after the
		/// side piece.
		/// </summary>
		private void updateBg()
		{
			bool locked = itemDto!=null ? itemDto.IsLocked : false;
			Color color = locked ? ColorEnum.GREY_243 : Color.white;
			bg.Material = ColorMaterialManager.GetInstance().GetMaterial(color).Mat;
			bg.Width = locked ? MainScene.WIDTH : MobiDisplay.Get(620);
			bg.X = locked ? 0 : sideBg.Width;

			if (locked)
			{
				bgContainer.RemoveChild(sideBg);
			}
			else
			{
				bgContainer.AddChild(sideBg);
			}
		}

		private void initName()
		{
			tfName = Pools.TextField.Create("font_tekton_38");
			tfName.Text = "HELLO WORLD";
			tfName.X = MobiDisplay.Get(143);
			tfName.Y = MobiDisplay.Get(92);
			tfName.ForcedZValue = -600;
			AddChild(tfName);
		}

		protected void updateNew()
		{
			// The null check is needed because the shop notification can arrive before any item
			// has been assigned.
			if (itemDto != null)
			{
				if (itemDto.IsNew)
				{
					newBullet.X = tfName.X + tfName.Width + MobiDisplay.Get(0);
					newBullet.Y = MobiDisplay.Get(90);
					AddChild(newBullet);
				}
				else
				{			
					RemoveChild(newBullet);
				}
			}
		}

		private void onUpdateNew(Notif n)
		{
			updateNew();
		}
		
		private void touchUpHandler( Notif ntf)
		{	
			// CanExecuteAction comes from ScrollerItem and gates every tap; locked items then
			// ignore taps entirely.
			if(CanExecuteAction)
			{
				if (itemDto.IsLocked)
				{
					return;
				}
				if (itemDto.IsNew)
				{
					itemDto.IsNew =false;
				}

				// Items that are not direct purchases open the popupbuydetails state with the item
				// id and send an analytics notification; direct purchases go straight to the shop
				// manager.
				if (!itemDto.IsDirectPurchase)
				{
					PopupBuyDetailsParam param = new PopupBuyDetailsParam();
					param.ItemId = itemDto.Id;
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetails", param));
					DispatchNotif(new AnalyticsItemDetailsNotif("Shop",itemDto.Id));
				}
				else
				{
					MainScene.Scene.ShopManager.PurchaseItem(itemDto);
				}
			}
		}

		public override void Destroy ()
		{	
			if (newBullet != null)
			{
				newBullet.Destroy();
				newBullet = null;
			}
			if (sideBg != null)
			{
				sideBg.Destroy();
				sideBg = null;
			}
			 
			if (iconLock!=null)
			{
				iconLock.Destroy();
				iconLock= null;
			}
			
			if (strip!=null)
			{
				strip.Destroy();
				strip = null;
			}
			
			// Removing the listeners before destroying the pieces stops later notifications and
			// taps from reaching this row.
			MainScene.Scene.ShopManager.RemoveNotifListener("ON_ITEM_NEW_CHANGED", onUpdateNew);
			
			if (priceInfos != null)
			{
				if (priceInfos.Bg != null)
				{
					priceInfos.Bg.RemoveNotifListener(BtNotif.ACTIVATE, touchUpHandler);
					priceInfos.Bg.Interactive = false;
				}
				
				priceInfos.Destroy();
				priceInfos = null;
			}
			
			if (item != null)
			{
				item.Interactive = false;
				item.RemoveNotifListener(TouchNotif.UP, touchUpHandler);
				item.Destroy();
				item = null;
			}
			
			base.Destroy ();
		}
	}
}
