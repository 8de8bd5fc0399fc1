/*
 * Base banner-style footer built from FooterData. Run builds only the parts whose data is present
 * (action button, text message, gain bubble, background). It reports readiness with a FOOTER_READY
 * notif once the background is in place, or at once when there is none. Show then adds the parts
 * to the display list and animates them in one after another, each starting 0.2 seconds after the
 * previous present part. A button activation sends click analytics and the configured action notif
 * through the main scene, and subclasses hook in by overriding build, the init steps or
 * onBgComplete.
 */
using UnityEngine;
using System.Collections.Generic;

using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.shop;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.utils;


namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterMil : Footer
	{
		protected FooterMilMessageDisplayer message;
		protected FooterMilBt bt;
		protected FooterMilBg bg;
		protected FooterMilGain gain;

		protected string jsonAction;

		public FooterMil (FooterData data)
		:base(data)
		{
		}

		public override void Run ()
		{
			// Without data nothing is built, and this class never dispatches FOOTER_READY.
			if (footerData == null) {
				return;
			}

			build ();
		}

		protected virtual void build ()
		{
			// The background comes last because initBg can dispatch FOOTER_READY synchronously
			// (local sprite or no background), so every other part already exists when listeners
			// react.
			initBt ();
			initMessage ();
			initGain ();
			initBg ();
		}

		protected virtual void initBt ()
		{
			if (footerData.ActionNotif != null) {
				bt = new FooterMilBt ();
				// The listener sits on the footer itself rather than on bt, and Destroy removes
				// it.
				AddNotifListener (BtNotif.ACTIVATE, onActivate);
			}
		}

		protected virtual void initMessage ()
		{
			if (footerData.Text != null) {
				message = new FooterMilMessageDisplayer ();
				message.SetMessage (footerData.Text);
			}
		}

		protected virtual void initGain ()
		{
			if (footerData.BubbleGain != null) {
				gain = new FooterMilGain ();
				gain.SetGain (footerData.BubbleGain);
			}
		}

		protected virtual void initBg ()
		{
			if (footerData.LocalBgSAID != null) {
				this.bg = new FooterMilBg ();
				// The COMPLETE listener must be attached before SetContent, because the
				// local-sprite overload dispatches COMPLETE before it returns.
				this.bg.AddNotifListener (Notif.COMPLETE, onBgComplete);
				this.bg.SetContent (footerData.LocalBgSAID);
			} else if (footerData.DistantBgImdUrl != null) {
				this.bg = new FooterMilBg ();
				this.bg.AddNotifListener (Notif.COMPLETE, onBgComplete);
				this.bg.SetContent (footerData.DistantBgImdUrl);
			} else {
				// With no background to wait for, readiness is reported immediately.
				onBgComplete (null);
			}
		}


		override public void Show ()
		{
			AnalyticsNotif aEvent = new AnalyticsNotif ();
			Dictionary<string,string> dic = new Dictionary<string, string> ();
			dic.Add ("TypeReal", footerData.FooterType.ID);
			aEvent.InitSimpleEvent ("BannerPrintInGame", dic);
			DispatchNotif (aEvent);

			// The running delay staggers the entrances. With background, message and button
			// present, the message starts at 0.2 s and the button at 0.4 s; an absent part adds
			// nothing, so the next one moves up.
			float delay = 0;

			if (this.bg != null) {
				// The background unfolds vertically from ScaleY 0 with no delay.
				Tween.Create(this.bg).Apply(TweenParams.Create().ScaleY(0)).To(0.2f, TweenParams.Create().ScaleY(1).Easing(Back.EaseOut));
                AddChild (this.bg);
				delay += 0.2f;
			}

			if (message != null) {
				// The message container starts fully off the left edge and slides right by the
				// text width plus 16 scaled units. Because the text is right-aligned inside its
				// backdrop, only the text part comes into view.
				float startX = -message.Width;
				float endX = startX + message.txt.Width + MobiDisplay.Get (16);
				// Centres the message vertically in a band 100 scaled units tall.
				float posY = (MobiDisplay.Get (100) - message.Height) / 2;

				Tween.Create (message).Apply (TweenParams.Create ().PositionX(startX).PositionY(posY)).Delay (delay).To (0.2f, TweenParams.Create ().PositionX (endX).Easing (Back.EaseOut));
				AddChild (message);
				delay += 0.2f;
			}

			if (bt != null) {
				// Slides in from beyond the right edge until the button's right side meets the
				// screen edge.
				float startx = MainScene.WIDTH + bt.Width;
				float endx = MainScene.WIDTH - bt.Width;
				Tween.Create (bt).Apply (TweenParams.Create ().PositionX (startx)).Delay (delay).To (0.2f, TweenParams.Create ().PositionX(endx));
				AddChild (bt);
				delay += 0.2f;
			}

			if (gain != null) {
				// Centres the gain horizontally 150 scaled units left of the screen's right edge,
				// and vertically in the 100-unit band.
				gain.X = MainScene.WIDTH - MobiDisplay.Get (150) - gain.Width / 2;
				gain.Y = (MobiDisplay.Get (100) - gain.Height) / 2;

				Tween.Create (gain).Apply (TweenParams.Create ().Scale(0)).Delay (delay).To (0.2f, TweenParams.Create ().Scale(1).Easing (Back.EaseOut));
				AddChild (gain);
				delay += 0.2f;
			}

			base.Show ();			
		}


		virtual protected void onBgComplete (Notif n)
		{
			if (this.bg != null) {
				// Unhooked so a later COMPLETE from the same background cannot report readiness a
				// second time.
				this.bg.RemoveNotifListener (Notif.COMPLETE, onBgComplete);
			}
			DispatchNotif (new Notif (Footer.FOOTER_READY, true));
		}

		protected void onActivate (Notif n)
		{
			if (footerData.ActionNotif != null) {
				AnalyticsNotif aEvent = new AnalyticsNotif ();
				Dictionary<string,string> dic = new Dictionary<string, string> ();
				dic.Add ("TypeReal", footerData.FooterType.ID);
				aEvent.InitSimpleEvent ("BannerClickInGame", dic);
				// Dispatched on the main scene rather than on the footer, so both the analytics
				// event and the action notif go out from the scene.
				MainScene.Scene.DispatchNotif (aEvent);

				MainScene.Scene.DispatchNotif (footerData.ActionNotif);


				// An extra item-details analytics event is sent only for a set-state command that
				// opens "popupbuydetails" with a PopupBuyDetailsParam carrying a non-null item id.
				if (footerData.ActionNotif is SetStateNotif) 
				{
					SetStateNotif stateNotif = (SetStateNotif)footerData.ActionNotif;
					if (stateNotif.Type == SetStateNotif.NTF_CMD_SET_STATE && stateNotif.StateID == "popupbuydetails") 
					{
						if (stateNotif.StateParam != null && stateNotif.StateParam is PopupBuyDetailsParam) 
						{
							string itemId = ((PopupBuyDetailsParam)stateNotif.StateParam).ItemId;
							if (itemId != null)
							{
								MainScene.Scene.DispatchNotif (new AnalyticsItemDetailsNotif("Footer", itemId));
							}
						}
					}
				}
			}
		}


		override public void Destroy ()
		{
			RemoveNotifListener (BtNotif.ACTIVATE, onActivate);

			// Each child is destroyed and then nulled, so a second Destroy call skips it.
			if (message != null) {
				message.Destroy ();
				message = null;
			}

			if (bt != null) {
				bt.Destroy ();
				bt = null;
			}

			if (gain != null) {
				gain.Destroy ();
				gain = null;
			}

			if (this.bg != null) {
				this.bg.Destroy ();
				this.bg = null;
			}

			base.Destroy ();
		}
	}
}
