/*
 * Draws a fighter's life bar: a white backing, a bar scaled to the life fraction, a red trail that
 * catches up after a delay, and two numbers. One number shows current life and the other animates
 * the change. Setting Hp clamps the value, recomputes the fraction, starts the tweens, updates
 * both numbers and calls replace to place them. Setting Orientation mirrors the bar for the left
 * side and also calls replace. The constructor runs the Hp setter once with the starting total.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.fights.ui.elements;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;

namespace com.nordevo.project.phonefight.view.ui.fights.infos.ui.elements
{
	public class LifeBar : InfosBar
	{
		/// <summary>
		/// oldHp holds the previous value so the setter can show the difference per hit.
		/// </summary>
		private float hp, oldHp;
		/// <summary>
		/// Grows when Hp is set above it, so the fraction never exceeds 1.
		/// </summary>
		private int totalHP;

		private Container cnt;
		private Shape bg;
		private Shape bar;
		private Shape barRed;
		private Shape barMask;
		private FightNumber lifeNumberAnim;
		private FightNumber lifeNumber;

		/// <summary>
		/// On the first Hp set the animated number shows the offset from 100 instead of a hit
		/// difference.
		/// </summary>
		private bool firstHp = true;

		public LifeBar (int totalHP) : base()
		{
			this.totalHP = totalHP;
			oldHp = totalHP;
			hp = totalHP;
			init();
			// Draws bars and numbers at start. Because firstHp is set, this shows totalHP - 100
			// rather than a zero difference.
			Hp = hp;
		}

		private void init ()
		{
			cnt = Pools.Container.Create();
			AddChild(cnt);

			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), MobiDisplay.Get(450), MobiDisplay.Get(56));
			cnt.AddChild(bg);

			// Bar shapes start 98 units in, leaving room beside them for the life number.
			float leftPadding = MobiDisplay.Get(98);
			barRed = Pools.Shape.Create("fight_life_red");
			barRed.X = MobiDisplay.Get(23) + leftPadding;
			barRed.Y = MobiDisplay.Get(12);
			cnt.AddChild(barRed);

			bar = Pools.Shape.Create("fight_life");
			bar.X = MobiDisplay.Get(23) + leftPadding;
			bar.Y = MobiDisplay.Get(12);
			cnt.AddChild(bar);

			barMask = Pools.Shape.Create("fight_life_mask");
			barMask.X = leftPadding;
			cnt.AddChild(barMask);

			lifeNumber = new FightNumber();
			lifeNumber.ForcedZValue = -700;
			AddChild(lifeNumber);

			lifeNumberAnim = new FightNumber();
			lifeNumberAnim.ForcedZValue = -700;
			AddChild(lifeNumberAnim);

		}

		#region Getters / Setters

		public override Orientation Orientation {
			get {
				return orientation;
			}
			set {
				orientation = value;
				if (orientation == Orientation.Left) {
					cnt.ScaleX = -1;
					// Mirroring draws leftward from X, so shifting by the width keeps the bar in
					// place.
					cnt.X = cnt.Width;
				}
				replace();
			}
		}

		public float Hp {
			get {
				return hp;
			}
			set {
				MainAlsarex.Debug("Hp: " + value);

				this.hp = value;
				if (this.hp < 0) {
					this.hp = 0;
				}
				if (hp > totalHP) {
					totalHP = (int)hp;
				}

				// Truncated difference from the last value. For example, 100 down to 80 gives -20.
				int hitDiff = (int)(hp - oldHp);

				float percent;
				// While alive the fraction never drops below 0.1, so a sliver stays visible. For
				// example, 5 of 100 gives 0.05, raised to 0.1. It reaches 0 only at 0 hp.
				if (hp > 0) {
					percent = hp / totalHP;
					if (percent < 0.1f) {
						percent = 0.1f;
					}
				} else {
					percent = 0;
				}
				Tween.Create (bar).To(0.25f, TweenParams.Create().ScaleX(percent).Easing(new EasingFunction(Quadratic.EaseOut)));
				// The red trail is reset to full opacity, then after 1 s shrinks to the new
				// fraction and fades, showing the chunk just lost.
				barRed.Alpha = 1;
				Tween.Create (barRed).Delay(1).To(0.25f, TweenParams.Create().ScaleX(percent).Alpha(0).Easing(new EasingFunction(Quadratic.EaseOut)));

				if (firstHp) {
					this.firstHp = false;

					// For example, a total of 120 shows +20, while exactly 100 shows nothing.
					int diff = totalHP - 100;
					if (diff != 0) {
						lifeNumberAnim.Update(totalHP - 100);
					}
				}
				else {
					lifeNumberAnim.Update(hitDiff);
				}
				lifeNumber.Update((int) hp);
				replace();
				// Stored last, after hitDiff has been computed from the old value.
				oldHp = hp;
			}
		}
		#endregion

		/// <summary>
		/// Restarts the change-number animation and places the current-life number. For Left it
		/// starts at twice size beside the bar; for any other orientation it starts at three times
		/// size, centred on screen 300 units up. In both cases it drifts toward the bar over 1.5 s
		/// while shrinking to 1 and fading out.
		/// </summary>
		private void replace ()
		{
			float xx, yy;
			if (orientation == Orientation.Left) {
				lifeNumberAnim.Scale = 2;
				lifeNumberAnim.Alpha = 1;
				lifeNumberAnim.X = this.bg.Width + MobiDisplay.Get(75) - lifeNumberAnim.Width/2;
				lifeNumberAnim.Y = MobiDisplay.Get(100);
				xx = lifeNumberAnim.X + lifeNumberAnim.Width/2/1.5f;
				yy = MobiDisplay.Get(10);
				Tween.Create(lifeNumberAnim).To(1.5f, TweenParams.Create().PositionX(xx).PositionY(yy).Scale(1).Alpha(0).
				                                Easing(new EasingFunction (Quadratic.EaseOut)));
			}
			else {
				lifeNumberAnim.Scale = 3;
				lifeNumberAnim.Alpha = 1;
				lifeNumberAnim.Y = MobiDisplay.Get(-300);
				lifeNumberAnim.X = MainScene.WIDTH/2 - lifeNumberAnim.Width/2;
				xx = lifeNumberAnim.X + lifeNumberAnim.Width/3/1.5f;
				yy = MobiDisplay.Get(0);
				Tween.Create(lifeNumberAnim).To(1.5f, TweenParams.Create().PositionX(xx).PositionY(yy).Scale(1).Alpha(0).
				                                Easing(new EasingFunction (Quadratic.EaseOut)));
			}
			// The current number sits 70 units from the outer edge: from the left for Right, from
			// the container's far edge otherwise.
			if (orientation == Orientation.Right) {
				lifeNumber.Y = MobiDisplay.Get(8);
				lifeNumber.X = MobiDisplay.Get(70) - lifeNumber.Width/2;
			}
			else {
				lifeNumber.Y = MobiDisplay.Get(8);
				lifeNumber.X = cnt.Width - MobiDisplay.Get(70) - lifeNumber.Width/2;
			}
		}

		public override void Destroy ()
		{
			// The two number displays are released explicitly before the base teardown.
			if (lifeNumberAnim != null) {
				lifeNumberAnim.Destroy();
				lifeNumberAnim = null;
			}
			if (lifeNumber != null) {
				lifeNumber.Destroy();
				lifeNumber = null;
			}

			base.Destroy();
		}
	}
}
