/*
 * Shows a player's avatar card: a picture sized WIDTH by HEIGHT, a loader animation while a remote
 * picture downloads, a level strip, an optional name strip, and either a transparent click button
 * or a lock cover. The constructor builds the picture, button and loader, but the strips are built
 * only the first time Data is set. Setting AvatarURI starts a download, and its completion handler
 * swaps the loaded material in as the picture at child index 0. AvatarSpriteAssetID swaps in a
 * local sprite instead, and both paths remove and stop the loader. Lock switches between the
 * button and the cover, and Destroy releases every part.
 */
using System;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.shared
{
	public class AvatarDetails : Container
	{
		public AvatarDetails()
		{
			Name = "AvatarDetails";
			init();
		}

		private Shape avatar;
		private Container cntUI;
		private Container cntLoaderAnim;
		private SimpleLockCover lockCover;
		public static int WIDTH = MobiDisplay.Get(106);
		public static int HEIGHT = MobiDisplay.Get(158);

		private DistantMobiDescription data;

		public DistantMobiDescription Data { 
			get { return data; }
			// Null is ignored, so the previous data stays shown. The first non-null value builds
			// the strips. The name comes from the Facebook friend's nickname when there is one,
			// and otherwise from the Mobi name.
			set { 
				if (value == null)
					return;

				data = value;
				if (!uiInited)
					initUI();

				levelStrip.Text = MobiString.GetString ("txt_shared_wording", "WORD_LEVEL") + " " + data.MobiState.LevelIndex;

				if (NeedName)
				{
					if (data.FacebookFriend != null)
						nameStrip.Text = data.FacebookFriend.Nickname;
					else
						nameStrip.Text = data.MobiDto.Name;

					cntUI.AddChild (nameStrip);
				}
				else cntUI.RemoveChild(nameStrip);
			}
		}

		private BtColor button;

		private bool needName;

		/// <summary>
		/// Before the strips exist, only the flag is stored; the Data setter applies it once the
		/// name strip has been built.
		/// </summary>
		public bool NeedName {
			get { return needName; }
			set {
				needName = value;
				if (nameStrip != null)
				{
					if (needName)
					cntUI.AddChild (nameStrip);
					else cntUI.RemoveChild (nameStrip);
				}
			}
		}

		/// <summary>
		/// Reads and writes the click button's Activated flag, so it cannot be used after Destroy
		/// has cleared the button.
		/// </summary>
		public override bool Interactive {
			get { return button.Activated; }
			set {
				button.Activated = value;
			}
		}

		public SpriteAssetID AvatarSpriteAssetID {
			// Keeps the current picture's Interactive flag across the sprite change and re-adds
			// the picture at index 0, so it stays beneath the strips and the button.
			set {
				bool intr = avatar.Interactive;
				avatar.SpriteAssetID = value;
				avatar.Interactive = intr;
				AddChild (avatar, 0);

				cntLoaderAnim.RemoveChild(loaderAnim);
				loaderAnim.Stop();
			}
		}

		private String avatarURI;

		/// <summary>
		/// Each assignment starts a fresh download, even when the same URI is set again.
		/// </summary>
		public string AvatarURI {
			get { return avatarURI; }
			set {
				avatarURI = value;

				loadAvatar ();
			}
		}

		private MiniLoaderAnim loaderAnim;
		private DistantFileAvailablerStack distantFileLoader;
		
		/// <summary>
		/// Replaces the placeholder or the previous picture with a new pooled shape built from the
		/// downloaded material, looked up by the id of the file that completed.
		/// </summary>
		private void fileLoadCompleteHandler (Notif n)
		{
			FileLoadNotif fln = (FileLoadNotif) n;

			bool intr = avatar.Interactive;
			if (avatar != null)
			{
				avatar.Destroy ();
				avatar = null;
			}

			avatar = Pools.Shape.Create ((Material) distantFileLoader.GetContentOfType (typeof(Material), fln.File.Id), WIDTH, HEIGHT);
			avatar.Interactive = intr;
			AddChild (avatar, 0);

			cntLoaderAnim.RemoveChild(loaderAnim);
			loaderAnim.Stop();

		}

		private AvatarDetailsStrip levelStrip;
		private AvatarDetailsStrip nameStrip;

		private bool uiInited;

		private void init()
		{
			avatar = Pools.Shape.Create("shared_avatardetails_bg");
			AddChild(avatar);
			
			// The button covers the whole card at a forced z of -920. It is added at the end of
			// init, and after that Lock adds or removes it.
			button = new BtColor(AvatarDetails.WIDTH, AvatarDetails.HEIGHT, new Color(255f, 255f, 255f, 0.5f));
			button.ForcedZValue = -920;

			cntLoaderAnim = Pools.Container.Create();
			AddChild(cntLoaderAnim);

			loaderAnim = new MiniLoaderAnim();
			loaderAnim.Scale = 0.5f;
			// Centres the half-scale loader horizontally, and vertically around
			// MobiDisplay.Get(100).
			loaderAnim.X = (AvatarDetails.WIDTH - loaderAnim.Width) * 0.5f;
			loaderAnim.Y = MobiDisplay.Get(100) - loaderAnim.Height * 0.5f;

			lockCover = new SimpleLockCover(AvatarDetails.WIDTH, AvatarDetails.HEIGHT);
			
			ForcedZValue = -800;
			
			AddChild(button);
		}

		private bool locked;

		private void initUI()
		{
			cntUI = Pools.Container.Create();
			AddChild(cntUI);

			levelStrip = new AvatarDetailsStrip(string.Empty, ColorEnum.GREY_243, "font_tekton_25");
			cntUI.AddChild(levelStrip);
			
			nameStrip = new AvatarDetailsStrip(string.Empty, ColorEnum.WHITE, "font_tekton_25");
			nameStrip.Y = levelStrip.Height;
			cntUI.AddChild(nameStrip);

			// Applies the stored lock state again once cntUI has been added, so a Lock call made
			// before the strips existed still holds.
			Lock(locked);
			uiInited = true;
		}

		private void loadAvatar()
		{
			// Shows the spinner again; whichever completion path runs removes it.
			cntLoaderAnim.AddChild(loaderAnim);
			loaderAnim.Play();

			// A previous download is unsubscribed and destroyed, so its late completion cannot
			// replace the new picture. Meanwhile the picture falls back to the default background.
			if (distantFileLoader != null)
			{
				distantFileLoader.RemoveNotifListener ("complete", fileLoadCompleteHandler);
				distantFileLoader.Destroy();
				distantFileLoader = null;
				avatar.AssetId = "shared_avatardetails_bg";
			}

			distantFileLoader = new DistantFileAvailablerStack (MainScene.Scene, Priority.HIGH);
			distantFileLoader.AddNotifListener ("complete", fileLoadCompleteHandler);

			distantFileLoader.StackFile (avatarURI, avatarURI);
			distantFileLoader.StartLoad ();
		}

		public override void Destroy ()
		{
			if (lockCover != null)
			{
				lockCover.Destroy();
				lockCover = null;
			}
			if (button != null)
			{
				button.Destroy();
				button = null;
			}
			if (distantFileLoader != null)
			{
				distantFileLoader.RemoveNotifListener ("complete", fileLoadCompleteHandler);
				distantFileLoader.Destroy();
				distantFileLoader = null;
			}
			if (loaderAnim != null)
			{
				loaderAnim.Destroy();
				loaderAnim = null;
			}
			if (avatar != null)
			{
				avatar.Destroy();
				avatar = null;
			}

			if (nameStrip != null)
			{
				nameStrip.Destroy();
				nameStrip = null;
			}
			if (levelStrip != null)
			{
				levelStrip.Destroy();
				levelStrip = null;
			}
			if (cntUI != null)
			{
				cntUI.Destroy();
				cntUI = null;
			}

			base.Destroy();
		}

		/// <summary>
		/// A locked card shows the cover and drops the button, so it takes no clicks; unlocking
		/// reverses this. The state is kept so that initUI can apply it again.
		/// </summary>
		public void Lock(bool isLocked)
		{
			locked = isLocked;
			if (locked)
			{
				AddChild(lockCover);
				RemoveChild(button);
			}
			else
			{
				RemoveChild(lockCover);
				AddChild(button);
			}
		}
	}

	public class AvatarDetailsStrip : Container
	{
		/// <summary>
		/// Field initializers set w and h (106 by 22 display units) before this body runs. That
		/// lets the background use them, and the text width is set 6 units narrower.
		/// </summary>
		public AvatarDetailsStrip(String txt, Color c, String font)
		{
			bg = Pools.Shape.Create (com.nordevo.fw.unity.view.display.materials.ColorMaterialManager.GetInstance().GetMaterial(c),
			                                            w, h);
			tf = Pools.TextField.Create(font);
			tf.Multiline = false;
			
			tf.ForcedWidth = (int)(w - MobiDisplay.Get(6));

			AddChild(bg);
			AddChild(tf);
			Text = txt;
		}

		public Color Background {
			set {
				bg.InitWithColor(w, h, value);
			}
		}

		/// <summary>
		/// Null is ignored. Any other text is centred on the background after each change.
		/// </summary>
		public String Text {
			set {
				if (value == null)
					return;

				tf.Text = value;
				
				UDisplay.align(tf, bg, DisplayAlign.Center);
			}
		}

		private Shape bg;
		private TextField tf;

		private float w = MobiDisplay.Get(106);
		private float h = MobiDisplay.Get(22);
	}
}
