/*
 * A scroller cell that shows one skin item as a pooled background, a centred icon and a "NEW"
 * bullet that sits while the item is flagged new. The constructor subscribes to the skin manager's
 * "ON_NEW_CHANGED" notification so the bullet follows changes to new flags, and Destroy removes
 * that listener. A touch-up dispatches a SELECTED notif carrying the item and then clears its new
 * flag.
 */
using UnityEngine;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.skins;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.ui.skins.list;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.skins.list
{
	public class SkinScrollerItem : ScrollerItem
	{
		//================================================
		// VARIABLES
		//================================================
		
		// MODEL
		private AssetsManager assetsManager;
		
		// GRAPHIC
		private Shape bg;
		private Shape icon;
		private Bullet bullet;
		
		// DATA
		private SkinItem skinItem;
		
		//================================================
		// CONSTRUCTOR
		//================================================
		
		/**
		 * Constructor
		 */
		public SkinScrollerItem () : base()
		{
			assetsManager = MainScene.Scene.AssetsManager;
			
			// Destroy removes this same handler from the shared manager; otherwise the manager
			// would keep calling updateNew on a destroyed cell.
			MainScene.Scene.SkinManager.AddNotifListener("ON_NEW_CHANGED", onNewChanged);
			
			// This matches updateData, which reads only data[0].
			ItemsCount = 1;
			init();
		}
		
		private void onNewChanged(Notif n)
		{
			updateNew();
		}
		
		//========================
		// HANDLERS
		//========================
		
		private void touchUpHandler(Notif ntf)
		{
			// Touches are ignored whenever the scroller reports TouchItemAvailable as false.
			if(!scroller.TouchItemAvailable) return;
			
			// button selected
			SkinListItemNotif ntfButtonSelected = new SkinListItemNotif(SkinListItemNotif.SELECTED, true);
			ntfButtonSelected.SkinItem = skinItem;
			DispatchNotif(ntfButtonSelected);
			
			// Remove bullet
			if(skinItem.IsNew) skinItem.IsNew = false;
		}
		
		//========================
		// PROTECTED METHODS
		//========================
		
		protected void updateNew()
		{
			if(skinItem != null)
			{
				if(skinItem.IsNew)
				{
					// The bullet's bottom-right corner overhangs the background by
					// MobiDisplay.Get(10); for example, with a 200-wide background and a 40-wide
					// bullet, X is 160 plus that scaled 10.
					bullet.X = bg.Width - bullet.Width + MobiDisplay.Get(10);
					bullet.Y = bg.Height - bullet.Height + MobiDisplay.Get(10);
					AddChild(bullet);
				}
				else 
				{
					RemoveChild(bullet);
				}
			}
		}
		
		//================================================
		// PRIVATE METHODS
		//================================================
		
		private void init()
		{
			//----BG-----
			bg = Pools.Shape.Create("shared_item_bg");
			bg.Interactive = true;
			
			AddChild(bg);
			
			//----ICON-----
			icon = Pools.Shape.Create();
			icon.Interactive = true;
			AddChild(icon);
			
			//----BULLET----
			bullet = new Bullet("NEW",Orientation.Right);
			
			AddNotifListener(TouchNotif.UP, touchUpHandler);
		}
		
		override protected void updateData()
		{
			// With no data, the previous skinItem and visuals stay unchanged.
			if (data.Count == 0) return;
			
			skinItem = (SkinItem)data[0];
			
			// Without a grouped sprite id, the icon and bullet keep whatever the previous data
			// set.
			if (skinItem.SpriteAssetIdGrouped == null)
				return;
			
			icon.SpriteAssetID = skinItem.SpriteAssetIdGrouped;
			// This centres the icon on the background: (200 - 80) * 0.5 gives X = 60.
			icon.X = (int)((bg.Width - icon.Width) * 0.5f);
			icon.Y = (int)((bg.Height - icon.Height) * 0.5f);
			
			updateNew();
		}
		
		override public void Destroy()
		{
			// The two listeners are removed before the bullet and base are destroyed.
			RemoveNotifListener(TouchNotif.UP, touchUpHandler);
			
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_NEW_CHANGED", onNewChanged);
			
			if (bullet != null)
			{
				bullet.Destroy();
				bullet = null;
			}
			
			base.Destroy();
		}
	}
}
