/*
 * A banner with a background and a centred text that shows a localized "more skins" message for
 * one skin type. Setting SkinType picks the message from "txt_shared_wording" and re-centres the
 * text. Show slides the banner down from just above the top to the Y it had when called, and Hide
 * cancels that slide and parks it above.
 */
using UnityEngine;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.skins.list
{
	public class SkinWelcome : Container
	{
		//--------------------------------------
		// PRIVATE VARIABLES
		//--------------------------------------

		/**
		 *	Component variables.
		 */
		private Shape bg;
		private MobiTextField txtMessage;

		//--------------------------------------
		// CONSTRUCTOR
		//--------------------------------------

		public SkinWelcome() : base()
		{
			bg = Pools.Shape.Create("skin_info_bg");
			this.AddChild(this.bg);

			txtMessage = new MobiTextField("font_tekton_25", MobiTextField.MobiTextFieldAlign.Center);
			this.AddChild(txtMessage);
		}

		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------

		public string SkinType
		{
			set
			{
				// An unknown type leaves the previous text in place, but the text is still
				// realigned.
				switch (value)
				{
					case "hair" :
						txtMessage.Text = MobiString.GetString("txt_shared_wording", "SKINLIST_MORE_HAIR_MESSAGE");
						break;

					case "mouth" :
						txtMessage.Text = MobiString.GetString("txt_shared_wording", "SKINLIST_MORE_MOUTH_MESSAGE");
						break;

					case "eye" :
						txtMessage.Text = MobiString.GetString("txt_shared_wording", "SKINLIST_MORE_EYE_MESSAGE");
						break;

					case "bg" :
						txtMessage.Text = MobiString.GetString("txt_shared_wording", "SKINLIST_MORE_BG_MESSAGE");
						break;

					case "nose" :
						txtMessage.Text = MobiString.GetString("txt_shared_wording", "SKINLIST_MORE_NOSE_MESSAGE");
						break;
					default:
					break;
				}

				// align returns the text field, which is then pushed MobiDisplay.Get(14) below the
				// background's centre.
				UDisplay.align(txtMessage, this.bg, DisplayAlign.Center).Y += MobiDisplay.Get(14);

				this.AddChild(this.bg);
				this.AddChild(txtMessage);
			}
		}

		public void Show()
		{
			// The current Y becomes the target, so Show must be called while the banner is at its
			// resting position. With Y = 50 and Height = 80, it jumps to -80 and then tweens back
			// to 50 over 0.25 s after a 0.1 s delay.
			float tmpY = Y;
			Y = -Height;

			Tween.Create(this)
			.Delay(0.1f)
			.To(0.25f, TweenParams.Create().PositionY((int)tmpY).Easing(Back.EaseOut));
		}

		public void Hide()
		{
			// Tweens are killed first so a running Show tween cannot move the banner after this
			// reset.
			Tween.KillTweensOf(this);
			Y = -Height;
		}
	}
}
