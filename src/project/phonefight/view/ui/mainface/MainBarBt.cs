/*
 * Builds one main bar button: a MobiBt with a count badge and an optional promo badge, each
 * popping in or out with a delayed Back ease-out scale tween.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.care;

namespace com.nordevo.project.phonefight.view.ui.mainface
{
	public class MainBarBt : CenteredContent
	{
		public MobiBt bt;
		public Bullet bullet;
		public CenteredContent promo;

		/// <summary>
		/// int.MinValue marks that no promo value has been applied, so the first UpdatePromo call
		/// with any other value always builds or clears the promo.
		/// </summary>
		private int nPromo = int.MinValue;
		
		public MainBarBt(string btSpriteId)
		{
			bullet = new Bullet();
			bullet.Scale = 0;
			
			bt = new MobiBt(btSpriteId, true);
			AddChild(bt);
			
			AddChild(bullet);
			bullet.X = MobiDisplay.Get(-14);
			bullet.Y = MobiDisplay.Get(-4);
		}

		private void destroyPromo() {
			if(promo == null) {
				return;
			}
			RemoveChild(promo);
			promo.Destroy();
			nPromo = int.MinValue;
			promo = null;
		}
		
		public void UpdateBullet(int n)
		{
			if(n > 0)
			{
				// Comparing the text keeps an unchanged count from replaying the pop-in; a new
				// count resets the scale to 0 and grows it to 1 after a 0.5 s delay over 0.3 s.
				if(n.ToString() != bullet.Text)
				{
					bullet.Scale = 0;
					bullet.Text = n.ToString();
					Tween.Create(bullet)
						.Delay(0.50f)
						.To(0.3f, TweenParams.Create()
							.Scale(1)
							.Easing(Back.EaseOut));
				}
			}
			else
			{
				// Zero or a negative count shrinks the badge to scale 0 and clears its text, so a
				// later count always pops in again.
				bullet.Text = "";
				Tween.Create(bullet)
						.Delay(0.50f)
						.To(0.3f, TweenParams.Create()
							.Scale(0)
							.Easing(Back.EaseOut));
			}
		}
		
		public void UpdatePromo(int n)
		{
			if(n == nPromo) {
				return;
			}

			// Showing a promo nudges the whole button 10 units left, and this step undoes that
			// nudge first so the offset never stacks. For example, going from 20 to 30 adds 10
			// here and subtracts 10 again below, while going from 30 to 0 only adds it back.
			if(promo != null) {
				X += MobiDisplay.Get(10);
			}

			destroyPromo();
			nPromo = n;
			
			if(nPromo > 0)
			{
				promo = Pools.CenteredContent.Create("smartfooter_bullet_promo_" + nPromo);
				AddChild(promo);
				promo.X = MobiDisplay.Get(40);
				promo.Y = MobiDisplay.Get(30);
				promo.Scale = 0;
				
				Tween.Create(promo)
					.Delay(0.50f)
					.To(0.3f, TweenParams.Create()
						.Scale(1)
						.Easing(Back.EaseOut));

				X -= MobiDisplay.Get(10);
			}
		}
		public void Lock(bool isLocked)
		{
			bt.Lock(isLocked);
		}
		public override void Destroy ()
		{
			base.Destroy ();
		}
	}
}
