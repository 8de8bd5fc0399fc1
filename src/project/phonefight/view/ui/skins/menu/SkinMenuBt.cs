/*
 * One skin category button: a pooled background (a flat-colour rectangle, or the "skin_endbar"
 * shape for the last button) with a MobiBt icon centred in a container. The container starts at
 * scale 0 until Show tweens it to 1. A touch-up on the background and the icon's BtNotif.ACTIVATE
 * both send a "skinNotifLoadList" SkinNotif carrying the category id. Deactivate and Activate
 * toggle both inputs and dim or restore the icon.
 */
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.enums;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.project.phonefight.view.ui.skins.list;
using com.nordevo.project.phonefight.view.ui.skins.notifs;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.model.skins;

namespace com.nordevo.project.phonefight.view.ui.skins.menu
{
	public class SkinMenuBt : Container
	{
		//================================================
		// VARIABLES
		//================================================
		private string id;
		public string iconID;

		// GRAPHIC
		private Shape bt;
		private Container cntIcon;
		private MobiBt icon;

		private bool isTheLastOne;
		private ColorMaterial material;

		//================================================
		// CONSTRUCTOR
		//================================================
		public SkinMenuBt(string id, ColorMaterial material, bool isTheLastOne)
		{
			this.id = id;
			this.material = material;
			// The asset id is derived from the category: "eye" becomes "skin_bt_eye".
			iconID = "skin_bt_" + id;
			this.isTheLastOne = isTheLastOne;

			init();
		}

		SkinManager skinManager
		{
			get
			{
				return MainScene.Scene.SkinManager;
			}
		}

		//========================
		// HANDLERS
		//========================
		private void touchUpHandler(Notif ntf)
		{
			dispatchSkinListEvent();
		}

		//========================
		// PROTECTED METHODS
		//========================
		private void dispatchSkinListEvent()
		{
			SkinNotif ntfListLoad = new SkinNotif("skinNotifLoadList", true);
			ntfListLoad.Part = id;
			DispatchNotif(ntfListLoad);
		}

		//================================================
		// PRIVATE METHODS
		//================================================
		private void init()
		{
			cntIcon = Pools.Container.Create();

			icon = new MobiBt(iconID);
			// Shifting the icon up and left by half its width puts cntIcon's origin near the
			// icon's middle, so the scale tween grows it from there.
			icon.X = (int)(-icon.Width * .5f);
			icon.Y = (int)(-icon.Width * .5f);
			cntIcon.AddChild(icon);
			AddChild(cntIcon);

			cntIcon.Scale = 0;

			if(!isTheLastOne)
			{
				// The rectangle is the icon width plus MobiDisplay.Get(40) wide and
				// MobiDisplay.Get(116) high, so wider icons make wider buttons and shift every
				// later button in SkinMenu.
				bt = Pools.Shape.Create(material, icon.Width + MobiDisplay.Get(40f), MobiDisplay.Get(116f));
			}
			else
			{
				bt = Pools.Shape.Create("skin_endbar");
			}
			// Index 0 keeps the background behind the icon container added earlier.
			AddChild(bt, 0);

			// cntIcon sits at the background's centre, which also centres the icon.
			cntIcon.X = (int)(bt.Width * .5f);
			cntIcon.Y = (int)(bt.Height * .5f);

			bt.Interactive = true;
			bt.AddNotifListener(TouchNotif.UP, touchUpHandler);
			// Both inputs route to the same handler, so a tap on either dispatches one list-load
			// notif.
			icon.AddNotifListener(BtNotif.ACTIVATE, touchUpHandler);
		}

		public void Show()
		{
			Tween.Create(cntIcon)
			.To(.3f,
				TweenParams.Create()
				.Scale(1)
				.Easing(Back.EaseOut));
		}

		override public void Destroy()
		{
			base.Destroy();
		}

		public void Deactivate()
		{
			// Deactivate turns off both input paths and halves the icon's alpha; Activate restores
			// both and full alpha.
			bt.Interactive = false;

			icon.Deactivate();
			icon.Alpha = .5f;
		}

		public void Activate()
		{
			bt.Interactive = true;
			
			icon.Activate();
			icon.Alpha = 1;
		}

		public string ID
		{
			get { return id; }
			// The setter is private, so the id can only be set from inside the class; the
			// constructor writes the id field directly.
			private set { id = value; }
		}
	}
}
