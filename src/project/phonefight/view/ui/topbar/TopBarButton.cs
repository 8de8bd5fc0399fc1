/*
 * Base top bar counter: a white button with a lock cover, a separator on its right edge, and a
 * number that counts toward a target value over several frames. Update sets the target and hooks
 * animateValue to the frame loop; each frame animateValue moves currentValue closer and unhooks
 * itself on arrival. Subclasses add an icon as typedContent and may add the promo badge, which is
 * created here but not added as a child.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using UnityEngine;


namespace com.nordevo.project.phonefight.view.ui.topbar
{
	public class TopBarButton : Container
	{
		public BtColor bt;
		public Shape cover;
		/// <summary>
		/// Both values start at -1, so the first Update with any other value starts an animation.
		/// </summary>
		protected int currentValue = -1;
		protected int targetValue = -1;

		public TextField txt;
		public Shape separator;

		public Shape promo;

		public DisplayObject typedContent;
		protected float typedContentYZero;

		

		protected float btWidth;
		protected float btHeight;

		public TopBarButton(float w, float h): base()
		{
			btWidth = w;
			btHeight = h;

			bt = new BtColor(btWidth, btHeight, ColorEnum.WHITE, ColorEnum.WHITE);

			cover = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), btWidth, btHeight);
			cover.ForcedZValue = -1030;
			// The cover stays invisible until Lock sets it half opaque over the button.
			cover.Alpha = 0;

			separator =Pools.Shape.Create("topbar_separator");
			separator.X = btWidth;

			txt  = Pools.TextField.Create("font_tekton_25");
			txt.ForcedZValue = -1012;
			txt.Y = MobiDisplay.Get(12);

			AddChild(bt);
			AddChild(separator);
			AddChild(txt);
			AddChild(cover);

			promo = Pools.Shape.Create("topbar_icon_promo");
		}

		public virtual void Update(int newValue)
		{
			if (targetValue == newValue) return;
			targetValue = newValue;
			if (currentValue != targetValue)
			{
				MainScene.Scene.Framer.AddEnterFrameListener(animateValue);
				animate();
			}
		}

		public override void Destroy()
		{
			MainScene.Scene.Framer.RemoveEnterFrameListener(animateValue);
			if (promo != null) {
				promo.Destroy();
				promo = null;
			}
			base.Destroy();
		}
		
		
		protected virtual void animate()	{
			jump();
		}
		
		protected void jump () {
		}
		
		protected virtual void animateValue(Notif n) {
			currentValue = getNextValueStep(currentValue, targetValue);
			
			txt.Text = currentValue.ToString();
			txt.X = btWidth - txt.Width - MobiDisplay.Get(6);
			
			if (currentValue == targetValue) {
				MainScene.Scene.Framer.RemoveEnterFrameListener(animateValue);
			}
		}
		
		/// <summary>
		/// Moves a twentieth of the remaining gap using integer division, and jumps straight to
		/// total once fewer than 20 remain. From -1 toward 500 the first step is 501/20 = 25,
		/// giving 24; the next is 476/20 = 23, giving 47.
		/// </summary>
		protected int getNextValueStep(int now, int total) {
			float step = (total - now)/20;
			if (step == 0) return total;
			if (Mathf.Abs(step) < 1)
			{
				if (step < 1) step = -1; else step = 1;
			}
			return (int)(now + step);
		}

		public virtual void Lock(bool isLocked) {
			bt.Lock(isLocked);
			if (isLocked) {
				cover.Alpha = 0.5f;
			} else {
				cover.Alpha = 0;
			}
		}
	}
}
