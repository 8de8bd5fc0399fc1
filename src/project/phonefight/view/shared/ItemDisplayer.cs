/*
 * Shows one slot tile holding a shop item, a skin, a care action, a gain or a bare sprite, and
 * turns touches on it into ItemDisplayer notifications. Setters store the content and state flags,
 * then call redraw, which only marks the tile dirty and defers work to the next frame. deferRedraw
 * then strips the optional children, and draw rebuilds them from the current flags and
 * displayerType. An assigned item is watched for CHANGE notifications, which refresh its secret
 * and locked flags. Secret tiles hide the icon behind goldAnim until Discover or DiscoverNow
 * reveals it. Destroy detaches the listeners and cancels a pending redraw before destroying the
 * children.
 */
using System;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.@file;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.assets;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.model.shop;

namespace com.nordevo.project.phonefight.view.shared
{
	public class ItemDisplayer:Container
	{
		public enum ItemDisplayerType{None,Item,Skin,Care};

		public const string ITEM_CLICK="ItemDisplayer_click";
		public const string ITEM_CLICK_CHANGE="ItemDisplayer_click_change";
		public const string ITEM_CLICK_OK="ItemDisplayer_click_ok";
		public const string ITEM_CLICK_CANCEL="ItemDisplayer_click_cancel";
		public const string ITEM_CLICK_BUY="ItemDisplayer_click_buy";
		public const string ITEM_CLICK_GOLD="ItemDisplayer_click_gold";
		public const string ITEM_CLICK_RARE="ItemDisplayer_click_rare";
		public const string ITEM_CLICK_LOCKED="ItemDisplayer_click_locked";
		
		public Shape bg;
		public Shape icon;
		public Shape iconLock;
		public MovieClip goldAnim;
		public Shape iconPlus;
		public Shape fog;
		public MobiBt btOk;
		public MobiBt btCancel;
		public ItemDisplayerStrip strip;
		
		public IShopItem item;
		protected SkinItem skin;
		protected GainLoss gain;
		protected CareActionDto careAction;
		
		protected string itemID;
		protected string skinID;
		protected string careActionID;
		protected SpriteAssetID forcedSpriteAssetID;
		
		protected ItemDisplayerType displayerType;
		
		protected double animCount;
		
		protected bool isLocked;
		protected bool isChangeable;
		protected bool isOk;
		protected bool isCancel;
		protected bool isSelected;
		protected bool isEmpty;
		protected bool isSecret;
		protected bool isBuyable;
		protected bool isRare;
		protected bool isExtendable;
		protected bool isConvered;
		/// <summary>
		/// neadToDraw is set by redraw and cleared by deferRedraw, so several setter calls in one
		/// frame lead to a single rebuild.
		/// </summary>
		protected bool neadToDraw;
		private bool groupedAsset;
		

		public ItemDisplayer()
		{
			initItem();
			draw();
		}
		
		public ItemDisplayer(string id)
		{
			initItem();
			ItemID = id;
		}
		
		public ItemDisplayer(GainLoss g)
		{
			initItem();
			Gain = g;
		}
		
		public ItemDisplayer(ItemDto dto)
		{
			initItem();
			Item = dto;
		}
		
		public ItemDisplayer(SkinItem dto)
		{
			initItem();
			Skin = dto;
		}
		
		public ItemDisplayer(CareActionDto dto)
		{
			initItem();
			CareAction = dto;
		}

		/// <summary>
		/// Creates every child once, but only adds bg here; draw adds the rest as the state
		/// requires and resetDisplayList removes them. The listeners registered here are removed in
		/// Destroy.
		/// </summary>
		private void initItem()
		{
			bg = Pools.Shape.Create("shared_item_bg");
			fog = Pools.Shape.Create("shared_item_fog");
			fog.X = MobiDisplay.Get(0);
			fog.Y = MobiDisplay.Get(0);
			
			AddChild(bg);

			icon = Pools.Shape.Create();

			iconLock = Pools.Shape.Create("shared_icon_lock");
			iconPlus = Pools.Shape.Create("shared_icon_plus");
			goldAnim = new MovieClip("coffre_anim_",1,8);
			goldAnim.Loop = false;
			goldAnim.Exposition = 5;
			
			btOk = new MobiBt("shared_item_ok_bt");
			btCancel = new MobiBt("shared_item_cancel_bt");
			strip = new ItemDisplayerStrip(MobiString.GetString("txt_shared_wording","WORD_BUY"),ColorEnum.GREEN,"font_tekton_25");
		
			UDisplay.align(iconPlus, bg, DisplayAlign.Center);
			UDisplay.align(iconLock, bg, DisplayAlign.Center).Y += MobiDisplay.Get(12);

			goldAnim.X = MobiDisplay.Get(0);
			goldAnim.Y = MobiDisplay.Get(0);
		
			UDisplay.align(btCancel,bg,DisplayAlign.BottomRight);
			btCancel.X -= MobiDisplay.Get(3);
			btCancel.Y += MobiDisplay.Get(7);
			
			btOk.X = btCancel.X;
			btOk.Y = btCancel.Y;
			
			strip.X = MobiDisplay.Get(4);
			strip.Y = MobiDisplay.Get(4);

			bg.Interactive = true;
			bg.AddNotifListener(TouchNotif.UP, onUp); 
			btOk.AddNotifListener(BtNotif.ACTIVATE,onOkActivate);
			btCancel.AddNotifListener(BtNotif.ACTIVATE,onCancelActivate);

			goldAnim.Interactive = true;
			goldAnim.AddNotifListener(TouchNotif.UP, onGoldUp);
			
			AddNotifListener(ITEM_CLICK,onItemClicked);
			AddNotifListener(ITEM_CLICK_CHANGE,onItemChangeClicked);
		}

		public override bool Interactive
		{
			get
			{
				return base.Interactive;
			}
			set
			{
				// bg carries the touch listener, so it follows the container's value; goldAnim is
				// made non-interactive whatever the value.
				base.Interactive = value;
				bg.Interactive = value;
				goldAnim.Interactive = false;
			}
		}

		public override void Destroy()
		{
			bg.Interactive = false;
			bg.RemoveNotifListener(TouchNotif.UP, onUp); 
			btOk.RemoveNotifListener(BtNotif.ACTIVATE,onOkActivate);
			btCancel.RemoveNotifListener(BtNotif.ACTIVATE,onCancelActivate);
			
			goldAnim.Interactive = false;
			goldAnim.RemoveNotifListener(TouchNotif.UP, onGoldUp);
			
			RemoveNotifListener(ITEM_CLICK,onItemClicked);
			RemoveNotifListener(ITEM_CLICK_CHANGE,onItemChangeClicked);
			
			// Detaching from the item keeps its CHANGE notifications from reaching a destroyed
			// tile.
			if(item!=null)
				((INotifDispatcher)item).RemoveNotifListener(Notif.CHANGE,onItemDtoChange);

			bg.Destroy();
			fog.Destroy();
			icon.Destroy();
			iconLock.Destroy();
			iconPlus.Destroy();
			goldAnim.Destroy();
			btOk.Destroy();
			btCancel.Destroy();
			strip.Destroy();
			
			// Cancelling the deferred call keeps deferRedraw from running on the children
			// destroyed above.
			MainScene.Scene.Framer.CancelDeferedCall(deferRedraw);
			MainScene.Scene.Framer.RemoveEnterFrameListener(onSelectedFrameAnim);
			
			base.Destroy();
		}
		
		private void onItemClicked(Notif n)
		{
				
		}
		
		private void onItemChangeClicked(Notif n)
		{		
						
		}
		
		/// <summary>
		/// Only marks the tile dirty and asks the framer for a callback next frame; the visible
		/// change happens in deferRedraw.
		/// </summary>
		public void redraw()
		{
			neadToDraw = true;
			MainScene.Scene.Framer.DeferCallForNextFrame(deferRedraw);
		}
		
		private void deferRedraw(Notif n)
		{
			// The flag turns extra callbacks into no-ops. If IsLocked and IsRare are both set in
			// one frame, the first callback rebuilds once and clears the flag.
			if(neadToDraw)
			{
				neadToDraw = false;
				resetDisplayList();
				draw();
			}
		}
		
		/// <summary>
		/// Clears the flags, ids and content and strips the optional children. It leaves
		/// displayerType, GroupedAsset and the bg sprite as they were, and does not schedule a
		/// redraw.
		/// </summary>
		public void reset()
		{
			isChangeable = false;
			isOk = false;
			isCancel = false;
			isSecret = false;
			isLocked = false;
			isSelected = false;
			isBuyable = false;
			isExtendable = false;
			isRare = false;
			isConvered = false;
			
			itemID = null;
			skinID = null;
			careActionID = null;
			
			if(item!=null)
				((INotifDispatcher)item).RemoveNotifListener(Notif.CHANGE,onItemDtoChange);
			
			item = null;
			skin = null;
			gain = null;
			careAction = null;
			forcedSpriteAssetID = null;
			
			resetDisplayList();
		}
		
		/// <summary>
		/// Removes every child that draw may add, keeping only bg, and rewinds goldAnim, so draw
		/// can start from bg alone.
		/// </summary>
		private void resetDisplayList()
		{
			RemoveChild(fog);
			RemoveChild(iconLock);
			RemoveChild(iconPlus);
			goldAnim.Stop(0);
			RemoveChild(goldAnim);
			RemoveChild(btOk);
			RemoveChild(btCancel);
			RemoveChild(icon);
			RemoveChild(strip);
		}
		
		/// <summary>
		/// Rebuilds the optional children from the flags. It only adds children and never removes
		/// them, so it must follow resetDisplayList, as deferRedraw does.
		/// </summary>
		private void draw()
		{
			if(displayerType == ItemDisplayerType.Item)
			{
				// Selection restarts the counter that onSelectedFrameAnim uses for its pulse.
				if(IsSelected){
					bg.SpriteAssetID = new SpriteAssetID("shared_item_bg");
					
					animCount = 0;
				}
				else{
					bg.SpriteAssetID = new SpriteAssetID("shared_item_bg");
					bg.Alpha = 1.0f;
				}
				
				
				// Within an item tile, each later matching branch overwrites the strip text and
				// colour, in the order Ok, Cancel, Buyable, Locked, Rare. For example, IsOk
				// together with IsRare ends with btOk shown and the strip reading the WORD_RARE
				// text on black.
				if(item!=null)
				{
					if(IsSelected)
						bg.SpriteAssetID = new SpriteAssetID("shared_item_selected_bg");
					else if(item is ItemDto && (item as ItemDto).IsGold)
						bg.SpriteAssetID = new SpriteAssetID("shared_item_gold_bg");

					// GroupedAsset selects the item's grouped sprite; otherwise the medium sprite
					// is resolved through the assets mediator.
					if(!GroupedAsset)
					{
						icon.SpriteAssetID = AssetsMediator.GetAvailableSpriteAssetIdForItemMedium(item.SpriteAssetIdMedium);
					}
					else
					{
						icon.SpriteAssetID = item.SpriteAssetIdGrouped;
					}

					UDisplay.align(icon, bg, DisplayAlign.Center);

					AddChild(icon);
					
					if(IsOk && !IsSelected)
					{
						strip.Text = MobiString.GetString("txt_shared_wording","WORD_EQUIP");
						strip.Background = ColorEnum.DARK_GREEN;
						AddChild(btOk);
					}
					if(IsCancel && !IsSelected)
					{
						strip.Text = MobiString.GetString("txt_shared_wording","WORD_UNEQUIP");
						strip.Background = ColorEnum.RED;
						AddChild(btCancel);
					}

					if(IsBuyable && !IsRare){
						AddChild(fog);

						strip.Text = MobiString.GetString("txt_shared_wording","WORD_BUY");
						strip.Background = ColorEnum.WHITE;
						AddChild(this.strip);						

					}
			
					if(IsLocked && !IsRare){
						
						AddChild(this.fog);
						AddChild(iconLock);
						
						// A level strip appears only when the unlocking level index is above zero.
						// For example, an index of 3 shows the WORD_LEVEL text followed by " 3".
						if(item.UnlockingLevelIndex>0)
						{
							this.strip.Text = MobiString.GetString("txt_shared_wording","WORD_LEVEL")+" "+item.UnlockingLevelIndex;
							this.strip.Background = ColorEnum.BLACK;
							AddChild(this.strip);
						}
					}
					
					if(IsRare){
						AddChild(this.fog);	
						AddChild(iconLock);
						this.strip.Text = MobiString.GetString("txt_shared_wording","WORD_RARE");
						this.strip.Background = ColorEnum.BLACK;
						AddChild(this.strip);
					}
					
					if(IsCovered){
						AddChild(this.fog);	
					}
				}
				else
				{
					// With no item, the tile shows the empty background, plus the plus icon when
					// it is extendable and not selected.
					if(!IsSelected && IsExtendable)
					{
						AddChild(iconPlus);	
					}
					
					bg.SpriteAssetID = new SpriteAssetID("shared_item_bg_empty");
				}	
			}
			
			// The Skin, Care and None cases test the id or forced sprite, which their setters
			// assign together with the content.
			if(displayerType == ItemDisplayerType.Skin && skinID!=null)
			{
				icon.SpriteAssetID = AssetsMediator.GetAvailableSpriteAssetIdForSkinMedium(skin.SpriteAssetIdMedium);
				UDisplay.align(icon, bg, DisplayAlign.Center);
				AddChild(icon);
			}
			
			if(displayerType == ItemDisplayerType.Care && careActionID!=null)
			{
				icon.SpriteAssetID = AssetsMediator.GetAvailableSpriteAssetIdForCareAction(careAction.SpriteAssetIdMedium);
				UDisplay.align(icon, bg, DisplayAlign.Center);
				AddChild(icon);
			}
			
			if(displayerType == ItemDisplayerType.None && forcedSpriteAssetID!=null)
			{
				icon.SpriteAssetID = forcedSpriteAssetID;
				UDisplay.align(icon, bg, DisplayAlign.Center);
				AddChild(icon);	
			}
			
			// Gains whose target is neither an item nor a skin get a transparent strip with the
			// amount. For example, a value of 50 shows "x 50".
			if(gain!=null)
			{
				if(!(gain.Target is ItemDto) && !(gain.Target is SkinItem))
				{
					
					strip.Background = ColorEnum.ALPHA_ZERO;
					strip.Text = "x "+gain.GainValueToInt;
					AddChild(this.strip);
				}
			}

			icon.Visible = true;
			// A secret tile hides the icon and shows goldAnim, rewound to frame 0, in its place.
			if(IsSecret){
				icon.Visible = false;
				goldAnim.Stop(0);
				AddChild(goldAnim);
			}
		}

		private void onSelectedFrameAnim(Notif n)
		{
			// Each frame adds 0.1 and sets the bg alpha to the sine of the counter. For example,
			// 0.5 gives about 0.48; the sine peaks near 1.57 and drops below zero after about 31
			// frames.
			animCount+=0.1;
			bg.Alpha = (float)Math.Sin(animCount);
		}

		public void Discover()
		{
			Discover(0f);
		}

		/// <summary>
		/// Runs an ItemDisplayerDiscoverCommand built for this tile when a tween on goldAnim with
		/// the given delay completes.
		/// </summary>
		public void Discover(float delay)
		{
			Tween.Create(goldAnim).To(delay,TweenParams.Create().OnComplete(new ItemDisplayerDiscoverCommand(this)));
		}
		
		public void DiscoverNow()
		{
			// Clears isSecret directly, without a redraw, then shows the icon and plays goldAnim
			// from frame 0.
			isSecret = false;
			icon.Visible = true;
			AddChild(goldAnim);
			goldAnim.Play(0);
		}

		public bool IsLocked
		{
			get
			{
				return isLocked;
			}
			set
			{
				isLocked = value;
				redraw();
			}
		}
		
		public bool IsChangeable
		{
			get
			{
				return isChangeable;
			}
			set
			{
				isChangeable = value;
				redraw();
			}
		}
		
		public bool IsOk
		{
			get
			{
				return isOk;
			}
			set
			{
				isOk = value;
				redraw();
			}
		}
		
		public bool IsCancel
		{
			get
			{
				return isCancel;
			}
			set
			{
				isCancel = value;
				redraw();
			}
		}
		
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
				redraw();
			}
		}
		
		public bool IsBuyable
		{
			get
			{
				return isBuyable;
			}
			set
			{
				isBuyable = value;
				redraw();
			}
		}
		
		public bool IsEmpty
		{
			get
			{
				return isEmpty;
			}
		}
		
		public bool IsCovered
		{
			get
			{
				return isConvered;
			}
			set
			{
				isConvered = value;
				redraw();
			}
		}
		
		public bool IsSecret
		{
			get
			{
				return isSecret;
			}
			set
			{
				isSecret = value;
				redraw();
			}
		}
		
		public bool IsRare
		{
			get
			{
				return isRare;
			}
			set
			{
				isRare = value;
				redraw();
			}
		}
		
		public bool IsExtendable
		{
			get
			{
				return isExtendable;
			}
			set
			{
				isExtendable = value;
				redraw();
			}
		}
		
		public string ItemID
		{
			get
			{
				return itemID;
			}
			set
			{
				// A null id clears the item. A non-null id is looked up in the shop manager and
				// passed through the Item setter.
				if(value!=null)
					Item = MainScene.Scene.ShopManager.GetItem(value);
				else
					Item = null;
			}
		}
		
		public string SkinID
		{
			get
			{
				return skinID;
			}
			set
			{
				// Unlike ItemID, null is ignored here, so the current skin stays.
				if(value!=null)
					Skin = MainScene.Scene.SkinManager.GetSkinItem(value);
			}
		}
		
		public string CareActionID
		{
			get
			{
				return careActionID;
			}
			set
			{
				if(value!=null)
					CareAction = MainScene.Scene.CareActionsManager.GetCareActionDto(value);
			}
		}
		
		public SpriteAssetID ForcedSpriteAssetID
		{
			get
			{
				return forcedSpriteAssetID;
			}
			set
			{
				// A null value is ignored; otherwise the tile switches to the None type and shows
				// this sprite.
				if(value!=null)
				{
					forcedSpriteAssetID = value;
					displayerType = ItemDisplayerType.None;
					redraw();
				}
			}
		}
		
		/// <summary>
		/// Reacts to a change in the watched item: a gold item not yet owned stays secret, and
		/// anything else is revealed through Discover. Each property set here schedules a redraw,
		/// and these collapse into one.
		/// </summary>
		private void onItemDtoChange(Notif n){
			
			if(item is ItemDto && (item as ItemDto).IsGold && !item.IsOwned){
					
				IsSecret = true;
			}else{	
				IsSecret = false;
				Discover();
			}
			
			if(item.IsLocked){
				IsLocked = true;
			}else{
				IsLocked = false;				
			}
		}
		
		public IShopItem Item
		{
			get
			{
				return item;
			}
			set
			{
				if(value!=null)
				{
					// Assigning the same item again keeps the existing listener and flags, but
					// still sets the Item type and redraws below.
					if(item != value)
					{
						if(item!=null)
							((INotifDispatcher)item).RemoveNotifListener(Notif.CHANGE,onItemDtoChange);

						item = value;
						itemID = item.Id;
						
						// The flags are written to the fields rather than the properties, so only
						// the single redraw at the end is scheduled.
						if(item is ItemDto && (item as ItemDto).IsGold && !item.IsOwned){
							isSecret = true;
						}else{
							isSecret = false;
						}
						
						if(item.IsLocked){
							isLocked = true;
						}else{
							isLocked = false;				
						}
						
						((INotifDispatcher)item).AddNotifListener(Notif.CHANGE, onItemDtoChange);
					}
				}
				else
				{
					if(item!=null)
						((INotifDispatcher)item).RemoveNotifListener(Notif.CHANGE,onItemDtoChange);
					
					item = null;
					itemID = null;
					isSecret = false;
					isLocked = false;
				}
				
				displayerType = ItemDisplayerType.Item;
				redraw();
			}
		}
		
		public bool GroupedAsset
		{
			get
			{
				return groupedAsset;
			}
			set
			{
				groupedAsset = value;
			}
		}
		
		public SkinItem Skin
		{
			get
			{
				return skin;
			}
			set
			{
				if(value!=null)
				{
					skin = value;
					skinID = skin.Id;
					displayerType = ItemDisplayerType.Skin;
					
					redraw();
				}
			}
		}
		
		public CareActionDto CareAction
		{
			get
			{
				return careAction;
			}
			set
			{
				if(value!=null)
				{
					careAction = value;
					careActionID = careAction.ID;
					displayerType = ItemDisplayerType.Care;
					
					redraw();
				}
			}
		}

		public GainLoss Gain
		{
			get
			{
				return gain;
			}
			set
			{
				// isSecret is set before looking at the target, even when the value is null. Only
				// a new ItemDto target recomputes it, inside the Item setter; skins and
				// sprite-only gains stay secret until Discover or DiscoverNow.
				isSecret = true;
				
				if(value!=null)
				{
					gain = value;
					
					// Items and skins go through their own setters. Currency gains are matched by
					// target property id and shown with fixed shared sprites, and any other gain
					// uses its own medium sprite.
					if(gain.Target is ItemDto)
					{
						Item = gain.Target as ItemDto;
					}
					else if(gain.Target is SkinItem)
					{
						Skin = gain.Target as SkinItem;
					}
					else if(gain.TargetPropId == "state.WeakCurrency")
					{
						ForcedSpriteAssetID = new SpriteAssetID("shared_gain_coin_1","shared");
					}
					else if(gain.TargetPropId == "state.StrongCurrency")
					{
						ForcedSpriteAssetID = new SpriteAssetID("shared_gain_sim","shared");
					}
					else
					{
						ForcedSpriteAssetID = gain.SpriteAssetIdMedium;
					}
				}
			}
		}

		public void onUp(Notif n)
		{
			// Click routing: a plain tile dispatches ITEM_CLICK, a rare one ITEM_CLICK_RARE, and a
			// locked tile that is not rare ITEM_CLICK_LOCKED. A secret tile that is neither locked
			// nor rare dispatches nothing.
			if(!IsSecret && !IsLocked && !IsRare){
				
				DispatchNotif(new Notif(ITEM_CLICK,true));
			}
			
			if(IsRare)
				DispatchNotif(new Notif(ITEM_CLICK_RARE,true));
			
			if(IsLocked && !IsRare)
				DispatchNotif(new Notif(ITEM_CLICK_LOCKED,true));
		}
		
		public void onGoldUp(Notif n)
		{
			DispatchNotif(new Notif(ITEM_CLICK_GOLD,true));
		}

		public void onChangeActivate(Notif n)
		{
			DispatchNotif(new Notif(ITEM_CLICK_CHANGE,true));
		}
		
		public void onOkActivate(Notif n)
		{
			DispatchNotif(new Notif(ITEM_CLICK_OK,true));
		}

		public void onCancelActivate(Notif n)
		{
			DispatchNotif(new Notif(ITEM_CLICK_CANCEL,true));
		}
		
		public void onBuyActivate(Notif n)
		{
			DispatchNotif(new Notif(ITEM_CLICK_BUY,true));
		}
			
		private AssetsManagerMediator AssetsMediator
		{
			get
			{
				return MainScene.Scene.AssetsManagerMediator;
			}
		}

	}
}
