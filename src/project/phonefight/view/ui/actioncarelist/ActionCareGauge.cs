/*
 * Draws a horizontal care gauge whose fill width, color, percent label and max icon all follow the
 * care actions manager's current ratio. The constructor stacks the shapes with forced Z values and
 * calls Update once. It then subscribes to ON_CURRENT_PERCENT_CHANGE, so every change reruns
 * Update. Update also starts or stops a per-frame blink that swings the fill's alpha up and down.
 * Destroy unsubscribes from both the manager and the framer.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.actioncarelist {
	public class ActionCareGauge : Container {
		/// <summary>
		/// Alpha step added on each frame while blinking. Its sign flips at 0 and at 1, so one fade
		/// from 1 to 0 takes 34 frames (1 / 0.03 is about 33.3). The sign is kept across stop and
		/// start, so a restarted blink goes on in its last direction.
		/// </summary>
		private float blinkSpeed = 0.03f;

		public Shape bg;
		public Shape bgGauge;
		public Shape fg;
		public Shape gauge;
		public Shape iconMax;
		public MobiTextField txt;

		public float gaugeMarginLeft;
		public float gaugeMarginRight;
		public float gaugeMaxWidthGrow;
		public float gaugeMinWidth;

		public ActionCareGauge() {
			gaugeMarginLeft = MobiDisplay.Get(10);
			gaugeMarginRight = MobiDisplay.Get(10);
			gaugeMinWidth = MobiDisplay.Get(66);
			// The fill can grow this much beyond its minimum width, so at a full ratio it spans
			// the scene from one margin to the other.
			gaugeMaxWidthGrow = MainScene.WIDTH - gaugeMarginLeft - gaugeMarginRight - gaugeMinWidth;

			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), MainScene.WIDTH, MobiDisplay.Get(80));
			bg.ForcedZValue = -767;
			this.AddChild(bg);
			bgGauge = Pools.Shape.Create("actioncarelist_gauge_bg");
			bgGauge.ForcedZValue = -769;
			this.AddChild(bgGauge);

			gauge = Pools.Shape.Create();
			gauge.InitWithColor(gaugeMinWidth, bgGauge.Height, ColorEnum.GREEN);
			gauge.X = gaugeMarginLeft;
			gauge.ForcedZValue = -775;
			this.AddChild(gauge);

			txt = new MobiTextField("font_tekton_32_white");
			txt.Text = "0 %";
			txt.Y = MobiDisplay.Get(15);
			txt.ForcedZValue = -777;
			this.AddChild(txt);

			fg = Pools.Shape.Create("actioncarelist_gauge_fg");
			fg.ForcedZValue = -778;
			this.AddChild(fg);
			
			iconMax = Pools.Shape.Create("actioncarelist_icon_max");
			iconMax.X = MobiDisplay.Get(560);
			iconMax.Y = MobiDisplay.Get(38);
			iconMax.ForcedZValue = -930;
			this.AddChild(iconMax);
			
			Update();
			MainScene.Scene.CareActionsManager.AddNotifListener("ON_CURRENT_PERCENT_CHANGE", onCarePourcentChange);
		}

		private void onCarePourcentChange(Notif n) {
			Update();
		}

		public void Update() {
			txt.Text = MainScene.Scene.CareActionsManager.CurrentCarePercentage + " %";
			double ratio = MainScene.Scene.CareActionsManager.CurrentCareRatio;
			Color c = ColorEnum.RED;

			// Thresholds: below 0.2 the fill is red, from 0.2 to below 0.5 it is orange, and at
			// 0.5 or above it is green. The second check overrides the first.
			if (ratio >= 0.2) {
				c = ColorEnum.ORANGE;
			}
			if (ratio >= 0.5) {
				c = ColorEnum.GREEN;
			}

			// Width = minimum + min(ratio, 1) × growth. For example, ratio 0.5 gives gaugeMinWidth
			// plus half of gaugeMaxWidthGrow, and ratios above 1 stop at full width.
			gauge.InitWithColor(gaugeMinWidth + Mathf.Min((float)ratio, 1) * gaugeMaxWidthGrow, bgGauge.Height, c);
			gauge.X = gaugeMarginLeft;
			// Right-aligns the label 14 scaled units inside the fill's right end, so the label
			// moves as the fill grows.
			txt.X = gauge.X + gauge.Width - txt.Width - MobiDisplay.Get(14);
			
			// Blinks at 4% or less. Update runs on every percent change, so Blink is called each
			// time with the current state.
			if (ratio <= 0.04) {
				Blink(true);
			}
			else {
				Blink(false);
			}
			
			// The max icon is attached only at a ratio of 1 or more and is detached below that.
			if (ratio >= 1) {
				this.AddChild(iconMax);
			} else {
				this.RemoveChild(iconMax);
			}
		}

		public void Blink(bool shouldBlink) {
			if (shouldBlink) {
				MainScene.Scene.Framer.AddEnterFrameListener(onBlink);
			}
			else {
				MainScene.Scene.Framer.RemoveEnterFrameListener(onBlink);
				// Restores full opacity, since blinking may stop partway through a fade.
				gauge.Alpha = 1;
			}
		}

		private void onBlink(Notif n) {
			gauge.Alpha += blinkSpeed;

			if (gauge.Alpha < 0) {
				gauge.Alpha = 0;
				blinkSpeed *= -1;
			}

			if (gauge.Alpha > 1) {
				gauge.Alpha = 1;
				blinkSpeed *= -1;
			}
		}

		public override void Destroy ()
		{
			if(this.iconMax != null)
			{
				this.iconMax.Destroy();
				this.iconMax = null;
			}
			
			MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CURRENT_PERCENT_CHANGE", onCarePourcentChange);
			MainScene.Scene.Framer.RemoveEnterFrameListener(onBlink);
			
			base.Destroy ();
		}

	}
}
