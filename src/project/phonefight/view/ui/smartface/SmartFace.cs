/*
 * Builds a white speech bubble that pages through the messages of a SmartFaceParam and lets an
 * owner do the actual closing. Update is the entry point. It builds the children once through
 * init, drops the previous picture, resets the message index and the exit actions through
 * SetParams, shows the first message and starts loading the picture. Layout (dimensioning, then
 * place) waits until the picture step ends, and runs again for each later message. Open and Close
 * animate the scale and give completion commands to the tweens, while __________SetOpened and
 * __________SetClosed dispatch OPENED and CLOSED. Touches either advance the messages, or store
 * exit actions and dispatch CLOSE.
 */
using System.Collections.Generic;

using UnityEngine;

using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui.mobiface;

namespace com.nordevo.project.phonefight.view.ui.smartface
{
	/// <summary>
	/// Speech bubble of a SmartFaceParam: the enunciator's picture, the messages one after the
	/// other (a touch or the next button shows the next one), and an action button. Its bottom-left
	/// corner is the origin. Closing is asked with the bubbling "shared_smartface_close" (the
	/// owner then calls Close); "shared_smartface_open(ed)" and "shared_smartface_closed" tell the
	/// steps. ExitJson/ExitNotif/ExitAction are the actions of the touch that closed it.
	/// </summary>
	public class SmartFace : Container
	{
		public const string CLOSE = "shared_smartface_close";
		public const string CLOSED = "shared_smartface_closed";
		public const string OPEN = "shared_smartface_open";
		public const string OPENED = "shared_smartface_opened";

		/// <summary>
		/// Null until SetParams; most handlers return early while it is null.
		/// </summary>
		protected SmartFaceParam smartfaceParam;

		/// <summary>
		/// background also marks whether init has run: Update builds the children while it is null,
		/// and Destroy tears them down only when it is set.
		/// </summary>
		protected Shape background;
		protected Shape photoBg;
		protected Shape photo;
		protected MobiTextField txtMessage;
		protected MobiBt btNextMessage;
		protected MobiBt btAction;
		protected TextField txtAction;
		protected CenteredContent helpFinger;

		/// <summary>
		/// Fixed bubble width; smartfaceHeight is recomputed by dimensioning for each layout.
		/// </summary>
		protected int smartfaceWidth = MobiDisplay.Get(600);
		protected int smartfaceHeight;
		/// <summary>
		/// Room kept below the content for the button row; dimensioning adds it and one more margin
		/// to the content height.
		/// </summary>
		protected float YMarge = MobiDisplay.Get(110f);
		protected int forcedZValue = ZSortLevel.POP_UP_LEVEL;
		/// <summary>
		/// Key the picture asset is stacked under and later released under; both AssetsManager
		/// calls must use the same id.
		/// </summary>
		protected string relatedUiId = "uiSmartFace";
		/// <summary>
		/// Resting Y of the next button, set by place; the bounce goes 10 above it and back.
		/// </summary>
		protected float btNextMessageYZero;

		/// <summary>
		/// -1 means no message is shown yet; messageNext increments before reading, so the first
		/// message shown is index 0.
		/// </summary>
		private int messageIndex = -1;
		/// <summary>
		/// False while the picture loads, so messageNext skips layout until onContentsLoaded does
		/// it.
		/// </summary>
		private bool isContentLoaded;
		/// <summary>
		/// Set by Open and cleared by Close, so a second Close does nothing and the next-button
		/// bounce stops after closing.
		/// </summary>
		private bool isOpened;
		private SpriteAssetID photoSpriteAssetID;
		private string imgAssetId;
		/// <summary>
		/// Non-null only while an asset stack started here is pending, so releaseContents can
		/// cancel it.
		/// </summary>
		private string imgStackId;
		private DistantFileAvailablerStack distantImgLoader;

		/// <summary>
		/// Filled by a touch just before CLOSE is dispatched, and cleared by SetParams and
		/// CloseWithoutExitActions.
		/// </summary>
		private string exitJson;
		private Notif exitNotif;
		private SmartFaceParam.Action exitAction;

		public SmartFace()
		{
		}

		#region exit actions

		public string ExitJson { get { return exitJson; } }
		public Notif ExitNotif { get { return exitNotif; } }
		public SmartFaceParam.Action ExitAction { get { return exitAction; } }

		#endregion

		#region params

		public void SetParams(SmartFaceParam param)
		{
			// Only stores and resets; it neither lays out nor loads, which Update does next.
			smartfaceParam = param;
			messageIndex = -1;
			exitJson = null;
			exitNotif = null;
			exitAction = null;
		}

		/// <summary>
		/// Shows another param: first message, its picture and its action button.
		/// </summary>
		public void Update(SmartFaceParam param)
		{
			if (background == null)
			{
				init();
			}
			// Cancels or releases whatever the previous param loaded before the new one replaces
			// it; the picture is removed here.
			releaseContents();
			SetParams(param);
			// Shows message 0; layout then waits for loadContents, which first sets
			// isContentLoaded to false.
			messageNext();
			loadContents();
		}

		#endregion

		#region build

		protected void init()
		{
			ForcedZValue = forcedZValue;

			// The height of 100 is temporary; dimensioning resizes the shape to fit the content.
			background = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), smartfaceWidth, MobiDisplay.Get(100));
			background.Interactive = true;
			background.AddNotifListener(TouchNotif.UP, touchUpHandler);
			AddChild(background);

			// Created here but added only when a picture exists (onContentsLoaded), and only
			// removed, not destroyed, by releaseContents.
			photoBg = Pools.Shape.Create("shared_smartface_photo_bg");

			txtMessage = new MobiTextField("font_tekton_25");
			AddChild(txtMessage);

			// The buttons and txtAction are built but not added; messageNext adds or removes them
			// for each message.
			btNextMessage = new MobiBt("shared_bt_ok");
			btNextMessage.AddNotifListener(BtNotif.ACTIVATE, btNextMessageActivateHandler);

			btAction = new MobiBt("shared_smartface_bt");
			btAction.AddNotifListener(BtNotif.ACTIVATE, btActionActivateHandler);
			txtAction = Pools.TextField.Create("font_tekton_25");
		}

		/// <summary>
		/// Shows the next message (the first one after SetParams); the next button stays while
		/// other messages follow.
		/// </summary>
		protected void messageNext()
		{
			// Nothing changes without a param or on the last message: with 3 messages and index 2,
			// 2 + 1 >= 3 returns.
			if (smartfaceParam == null || messageIndex + 1 >= smartfaceParam.Messages.Count)
			{
				return;
			}
			messageIndex++;
			txtMessage.Text = MobiString.RuntimeString(smartfaceParam.Messages[messageIndex]);

			// Checked after the increment: with 3 messages the next button is shown at index 0 and
			// 1 and removed at index 2.
			if (hasNextMessage)
			{
				AddChild(btNextMessage);
			}
			else
			{
				RemoveChild(btNextMessage);
			}
			// The action button and its label appear only on the last message, so the two buttons
			// never show together.
			if (smartfaceParam.HasAction && !hasNextMessage)
			{
				txtAction.Text = smartfaceParam.OkTouchText != null ? MobiString.RuntimeString(smartfaceParam.OkTouchText) : string.Empty;
				AddChild(btAction);
				AddChild(txtAction);
			}
			else
			{
				RemoveChild(btAction);
				RemoveChild(txtAction);
			}

			if (isContentLoaded)
			{
				dimensioning();
				place();
			}
		}

		/// <summary>
		/// Loads the picture (local sprite, distant image, or the phone for its own enunciator) and
		/// lays the bubble out once it is there.
		/// </summary>
		protected void loadContents()
		{
			// Reset first so that messages shown during the load are not laid out with a missing
			// picture.
			isContentLoaded = false;
			if (smartfaceParam == null)
			{
				return;
			}
			// A local sprite id takes precedence; the distant URL is used only when none is given.
			if (smartfaceParam.ImgDistantURL != null && smartfaceParam.ImgLocalSpriteAssetID == null)
			{
				distantImgLoader = new DistantFileAvailablerStack(MainScene.Scene, Priority.HIGH);
				distantImgLoader.AddNotifListener("complete", onDistantImgLoaded);
				distantImgLoader.StackFile("smartface_img", smartfaceParam.ImgDistantURL);
				distantImgLoader.StartLoad();
				return;
			}

			photoSpriteAssetID = smartfaceParam.ImgLocalSpriteAssetID;
			// A phone enunciator with no sprite of its own gets the default phone picture.
			if (photoSpriteAssetID == null && smartfaceParam.Enunciator == SmartFaceParam.ENUNCIATOR_PHONE)
			{
				photoSpriteAssetID = new SpriteAssetID("shared_pnj_mobi", "shared");
			}
			// ENUNCIATOR_NONE drops the picture even when a sprite is given, and the text-only
			// layout happens at once.
			if (photoSpriteAssetID == null || smartfaceParam.Enunciator == SmartFaceParam.ENUNCIATOR_NONE)
			{
				photoSpriteAssetID = null;
				onContentsLoaded();
				return;
			}
			// an asset already loaded is used as it is; one loaded here is released with the bubble
			if (MainScene.Scene.AssetsManager.GetMaterial(photoSpriteAssetID.AssetID) != null)
			{
				// The asset is already in memory, so nothing is stacked and imgAssetId stays null,
				// which keeps releaseContents from releasing an asset this bubble did not load.
				onImgLoaded(null);
				return;
			}
			// Recorded only for an asset loaded here, so that releaseContents releases it with the
			// bubble.
			imgAssetId = photoSpriteAssetID.AssetID;
			imgStackId = MainScene.Scene.AssetsManager.StackAssetsForUisAndLoad(new List<string> { imgAssetId }, new List<string> { relatedUiId }, Priority.HIGH, onImgLoaded);
		}

		private void onImgLoaded(Notif n)
		{
			// The load is done, so there is nothing left to cancel.
			imgStackId = null;
			photo = Pools.Shape.Create();
			photo.SpriteAssetID = photoSpriteAssetID;
			onContentsLoaded();
		}

		private void onDistantImgLoaded(Notif n)
		{
			FileLoadNotif fln = n as FileLoadNotif;
			Material mat = (Material)distantImgLoader.GetContentOfType(typeof(Material), fln.File.Id);
			// A distant picture is sized to its frame, while a local sprite keeps its own size and
			// place centres it in the frame.
			photo = Pools.Shape.Create(mat, photoBg.Width, photoBg.Height);
			onContentsLoaded();
		}

		private void onContentsLoaded()
		{
			if (photo != null)
			{
				AddChild(photoBg);
				AddChild(photo);
			}
			// Layout runs only from this point on, whichever of the three loading paths led here.
			isContentLoaded = true;
			dimensioning();
			place();
		}

		/// <summary>
		/// The bubble is as high as the message plus the button margin, or as the picture.
		/// </summary>
		protected virtual void dimensioning()
		{
			// Example with sizes already scaled: a message 80 high and a frame 120 high give 120;
			// adding YMarge 110 and an extra margin of 20 (if Get(20) gives 20) makes the height
			// 250.
			float contentHeight = txtMessage.Height;
			if (photo != null && photoBg.Height > contentHeight)
			{
				contentHeight = photoBg.Height;
			}
			// Convert.ToInt32 rounds to the nearest integer rather than truncating.
			smartfaceHeight = System.Convert.ToInt32(contentHeight + YMarge + MobiDisplay.Get(20));
			background.Scale = 1;
			background.Width = smartfaceWidth;
			background.Height = smartfaceHeight;
		}

		/// <summary>
		/// Picture top left, message beside it, next button bottom right, action button bottom
		/// centre.
		/// </summary>
		protected virtual void place()
		{
			// Y grows upward from the bottom-left origin, so the top edge of the picture frame is
			// smartfaceHeight minus margin: height 250, frame 120 and margin 20 give photoBg.Y
			// 110.
			float margin = MobiDisplay.Get(20);
			float textX = margin;
			if (photo != null)
			{
				photoBg.X = margin;
				photoBg.Y = smartfaceHeight - photoBg.Height - margin;
				photo.X = photoBg.X + (photoBg.Width - photo.Width) / 2;
				photo.Y = photoBg.Y + (photoBg.Height - photo.Height) / 2;
				textX = photoBg.X + photoBg.Width + margin;
			}
			txtMessage.X = textX;
			// The top of the text lines up with the top of the picture frame.
			txtMessage.Y = smartfaceHeight - txtMessage.Height - margin;

			btNextMessage.Scale = 1;
			// Recomputed on each layout so that the bounce returns to the current resting place.
			btNextMessageYZero = margin;
			btNextMessage.X = smartfaceWidth - btNextMessage.Width - margin;
			btNextMessage.Y = btNextMessageYZero;

			btAction.X = (smartfaceWidth - btAction.Width) / 2;
			btAction.Y = margin;
			UDisplay.align(txtAction, btAction, DisplayAlign.Center);
		}

		#endregion

		#region open / close

		/// <summary>
		/// Shows the bubble centred at the bottom of the screen, growing from nothing.
		/// </summary>
		public virtual void Open()
		{
			isOpened = true;
			// Centred horizontally on the screen width; it grows from scale 0 to 1 with a Back
			// ease-out, which overshoots slightly.
			X = (MainScene.WIDTH - smartfaceWidth) / 2;
			Y = MobiDisplay.Get(130);
			Visible = true;
			Scale = 0;
			DispatchNotif(new Notif(OPEN, true));
			if (smartfaceParam != null && smartfaceParam.SoundLocalAssetID != null)
			{
				soundManager.PlayFX(smartfaceParam.SoundLocalAssetID);
			}
			if (smartfaceParam != null && smartfaceParam.FaceAnimID != null)
			{
				// The face animation plays only if the uiMobiFace UI is found.
				MobiFaceUI mobiFaceUI = MainScene.Scene.StatesManager.GetUI("uiMobiFace") as MobiFaceUI;
				if (mobiFaceUI != null)
				{
					mobiFaceUI.Face.PlayBehavior(smartfaceParam.FaceAnimID);
				}
			}
			// Kills a close tween that may still be running, so it cannot complete after this
			// open.
			Tween.KillTweensOf(this);
			Tween.Create(this).To(0.3f, TweenParams.Create().Scale(1f).Easing(Back.EaseOut).OnComplete(new SmartFaceOpenedCommand(this)));
		}

		public virtual void Close()
		{
			// Keeps a second Close from replaying the sound and restarting the tween.
			if (!isOpened)
			{
				return;
			}
			isOpened = false;
			programHelpFinger(false);
			Tween.KillTweensOf(btNextMessage);
			soundManager.PlayFX("sound_fx_smartface_close");
			Tween.KillTweensOf(this);
			Tween.Create(this).To(0.2f, TweenParams.Create().Scale(0f).Easing(Back.EaseIn).OnComplete(new SmartFaceClosedCommand(this)));
		}

		/// <summary>
		/// The exit properties read null after this close, whatever touch came before.
		/// </summary>
		public void CloseWithoutExitActions()
		{
			exitJson = null;
			exitNotif = null;
			exitAction = null;
			Close();
		}

		/// <summary>
		/// Starts the bounce only while messages remain; the help finger is scheduled only on the
		/// last message of a param with an action.
		/// </summary>
		public void __________SetOpened()
		{
			DispatchNotif(new Notif(OPENED, true));
			if (hasNextMessage)
			{
				NextMessageButtonAnim();
			}
			programHelpFinger(true);
		}

		public void __________SetClosed()
		{
			// Hidden after the shrink; Open makes the bubble visible again.
			Visible = false;
			DispatchNotif(new Notif(CLOSED, true));
		}

		/// <summary>
		/// One bounce of the next button; it loops while the button is shown.
		/// </summary>
		public void NextMessageButtonAnim()
		{
			// The loop stops once the bubble is closed or the last message is reached.
			if (!isOpened || !hasNextMessage)
			{
				return;
			}
			// One cycle lasts 1.2 s: 0.3 s up, 0.3 s down and a 0.6 s pause before the end
			// command.
			Tween.Create(btNextMessage)
				.To(0.3f, TweenParams.Create().PositionY(btNextMessageYZero + MobiDisplay.Get(10)))
				.To(0.3f, TweenParams.Create().PositionY(btNextMessageYZero))
				.To(0.6f, TweenParams.Create().OnComplete(new SmartFaceNextMessageButtonAnimEnd(this)));
		}

		/// <summary>
		/// With true, a pointing hand shows on the action button after
		/// SmartFace_HelperFingerTimerInSeconds; false removes it.
		/// </summary>
		protected void programHelpFinger(bool activate)
		{
			// Any existing finger is destroyed first, so at most one exists; false stops here.
			if (helpFinger != null)
			{
				Tween.KillTweensOf(helpFinger);
				RemoveChild(helpFinger);
				helpFinger.Destroy();
				helpFinger = null;
			}
			if (!activate || smartfaceParam == null || !smartfaceParam.HasAction || hasNextMessage)
			{
				return;
			}
			helpFinger = Pools.CenteredContent.Create("shared_hand_pointing");
			// Hidden until the settings delay has passed, then animateHelpFinger shows it.
			helpFinger.Visible = false;
			helpFinger.X = btAction.X + btAction.Width / 2;
			helpFinger.Y = btAction.Y;
			AddChild(helpFinger);
			float delay = MainScene.Scene.DbManager.GameSettings.GetFloat("SmartFace_HelperFingerTimerInSeconds");
			Tween.Create(helpFinger).Delay(delay).Apply(TweenParams.Create().OnComplete(new HelpFingerCommand(this)));
		}

		private void animateHelpFinger()
		{
			// Stops the repeat once programHelpFinger(false) has destroyed the finger.
			if (helpFinger == null)
			{
				return;
			}
			helpFinger.Visible = true;
			// Pops to 1.3 and settles to 1 in 0.2 s, then after 0.8 s schedules itself again, so
			// the pulse repeats every second.
			Tween.Create(helpFinger)
				.Apply(TweenParams.Create().Scale(1.3f))
				.To(0.2f, TweenParams.Create().Scale(1f))
				.To(0.8f, TweenParams.Create().OnComplete(new HelpFingerCommand(this)));
		}

		/// <summary>
		/// Adapter that lets a tween completion reach the private animateHelpFinger.
		/// </summary>
		private class HelpFingerCommand : TweenCommand
		{
			private SmartFace sf;

			public HelpFingerCommand(SmartFace sf)
			{
				this.sf = sf;
			}

			public override void Execute()
			{
				sf.animateHelpFinger();
			}
		}

		#endregion

		#region touches

		/// <summary>
		/// A touch shows the next message, or asks to close when the bubble is closable (the close
		/// touch actions become the exit actions).
		/// </summary>
		protected virtual void touchUpHandler(Notif ntf)
		{
			if (smartfaceParam == null)
			{
				return;
			}
			// While messages remain, a touch only advances; closing is possible only on the last
			// message.
			if (hasNextMessage)
			{
				showNextMessage();
				return;
			}
			if (!smartfaceParam.IsClosable)
			{
				return;
			}
			soundManager.PlayFX("sound_fx_click");
			// The close-touch actions are stored before CLOSE, so a listener can read them from
			// the Exit properties.
			exitJson = smartfaceParam.CloseTouchJson;
			exitNotif = smartfaceParam.CloseTouchNotif;
			exitAction = smartfaceParam.CloseTouchAction;
			DispatchNotif(new Notif(CLOSE, true));
		}

		/// <summary>
		/// The OK actions become the exit actions, then closing is asked.
		/// </summary>
		protected virtual void btActionActivateHandler(Notif n)
		{
			soundManager.PlayFX("sound_fx_click");
			programHelpFinger(false);
			// The OK actions replace any stored exit actions before closing is asked.
			exitJson = smartfaceParam.OkTouchJson;
			exitNotif = smartfaceParam.OkTouchNotif;
			exitAction = smartfaceParam.OkTouchAction;
			DispatchNotif(new Notif(CLOSE, true));
		}

		private void btNextMessageActivateHandler(Notif n)
		{
			showNextMessage();
		}

		private void showNextMessage()
		{
			soundManager.PlayFX("sound_fx_click");
			// The bounce is stopped before the index moves, then restarted only if another message
			// follows; otherwise the help finger is scheduled.
			Tween.KillTweensOf(btNextMessage);
			messageNext();
			if (hasNextMessage)
			{
				NextMessageButtonAnim();
			}
			else
			{
				programHelpFinger(true);
			}
		}

		#endregion

		private bool hasNextMessage
		{
			// Example: with 2 messages it is true at index -1 and 0, and false at index 1.
			get { return smartfaceParam != null && messageIndex + 1 < smartfaceParam.Messages.Count; }
		}

		protected SoundManager soundManager
		{
			get { return MainScene.Scene.SoundManager; }
		}

		private void releaseContents()
		{
			// A pending stack is cancelled, so its callback does not create a photo for the old
			// param.
			if (imgStackId != null)
			{
				MainScene.Scene.AssetsManager.CancelStackForUis(imgStackId);
				imgStackId = null;
			}
			if (imgAssetId != null)
			{
				MainScene.Scene.AssetsManager.ReleaseAssetsForUis(new List<string> { imgAssetId }, new List<string> { relatedUiId });
				imgAssetId = null;
			}
			if (distantImgLoader != null)
			{
				// The listener is removed before destroying, so a late completion does not add a
				// stale photo.
				distantImgLoader.RemoveNotifListener("complete", onDistantImgLoaded);
				distantImgLoader.Destroy();
				distantImgLoader = null;
			}
			if (photo != null)
			{
				RemoveChild(photo);
				photo.Destroy();
				photo = null;
			}
			if (photoBg != null)
			{
				RemoveChild(photoBg);
			}
		}

		public override void Destroy()
		{
			// The contents are released first; the children are destroyed only if init ran, which
			// background being set shows.
			programHelpFinger(false);
			releaseContents();
			if (background != null)
			{
				Tween.KillTweensOf(this);
				Tween.KillTweensOf(btNextMessage);
				background.RemoveNotifListener(TouchNotif.UP, touchUpHandler);
				btNextMessage.RemoveNotifListener(BtNotif.ACTIVATE, btNextMessageActivateHandler);
				btAction.RemoveNotifListener(BtNotif.ACTIVATE, btActionActivateHandler);
				btNextMessage.Destroy();
				btAction.Destroy();
				txtAction.Destroy();
				photoBg.Destroy();
				txtMessage.Destroy();
				background.Destroy();
				background = null;
			}
			base.Destroy();
		}
	}
}
