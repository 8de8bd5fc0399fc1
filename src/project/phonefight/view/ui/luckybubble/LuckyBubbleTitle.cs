/*
 * Animates the lucky-bubble title. The constructor lays out the two title words, two stars, eight
 * decorative bubbles and a LuckyBubble at their rest positions and records the rest Y of the words
 * and stars. It then moves every piece to a hidden start state: scaled to zero, shrunk and offset
 * in Y, or rotated. Show tweens each piece back to rest with staggered delays, and Hide tweens
 * them back to the start state. When the slowest hide tween finishes, this container re-dispatches
 * a COMPLETE notif, so callers can wait for it before removing or reusing the title.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.luckybubble
{
	public class LuckyBubbleTitle : Container
	{
		/// <summary>
		/// These are rest Y values saved in the constructor before the start offsets are applied.
		/// Show tweens back to them, and Hide tweens to them plus the same offsets.
		/// </summary>
		private int posYtitleBubble;
        private int posYtitleLucky;
        private int posYStarRight;
        private int posYStarLeft;
		
		private CenteredContent bubbleBackBig;
        private CenteredContent titleBubble;
        private CenteredContent titleLucky;
        private CenteredContent starLeft;
        private CenteredContent starRight;
        private CenteredContent bubbleFrontBig0;
        private CenteredContent bubbleFrontBig1;
        private CenteredContent bubbleFrontMedium0;
        private CenteredContent bubbleFrontMedium1;
        private CenteredContent bubbleFrontMedium2;
        private CenteredContent bubbleFrontSmall0;
        private CenteredContent bubbleFrontSmall1;
		
		private LuckyBubble luckyBubble;
		
		public LuckyBubbleTitle ()
		{
			bubbleBackBig = Pools.CenteredContent.Create("luckybubble_bubble_big", this);
			bubbleBackBig.X = MobiDisplay.Get(103);
            bubbleBackBig.Y = MobiDisplay.Get(255);

            titleBubble = Pools.CenteredContent.Create("luckybubble_title_bubble", this);
            titleBubble.X = titleBubble.Width * 0.5F;
            // Rest Y is half the image height plus Get(50). For example, a 200-high image with
            // Get(50) giving 50 yields 150. The value is also stored for the tweens.
            titleBubble.Y = posYtitleBubble = (int)(titleBubble.Height * 0.5F + MobiDisplay.Get(50));
			
			titleLucky = Pools.CenteredContent.Create("luckyblubble_title_lucky", this);
			titleLucky.X = titleBubble.Width * 0.5F;
			// The word is centred on titleBubble's lower edge, so this must run after
			// titleBubble.Y is set and before the 500 offset is added below.
			titleLucky.Y = posYtitleLucky = (int)(titleBubble.Y + titleBubble.Height * 0.5F);
			
			starLeft = Pools.CenteredContent.Create("luckybubble_star_left", this);
			// The star goes half the word's width left of the word's centre, then half its own
			// width further. Get(4) pulls it back in so the two overlap slightly.
			starLeft.X = titleLucky.X - titleLucky.Width * 0.5F - starLeft.Width * 0.5F + MobiDisplay.Get(4F);
			starLeft.Y = posYStarLeft = (int)(titleLucky.Y - MobiDisplay.Get(5F));
			
			starRight = Pools.CenteredContent.Create("luckybubble_star_right", this);
			starRight.X = titleLucky.X + titleLucky.Width * 0.5F + starLeft.Width * 0.5F - MobiDisplay.Get(4F);
			starRight.Y = posYStarRight = (int)(titleLucky.Y - MobiDisplay.Get(5F));
			
			bubbleFrontBig0 = Pools.CenteredContent.Create("luckybubble_bubble_big", this);
			bubbleFrontBig0.X = MobiDisplay.Get(15);
			bubbleFrontBig0.Y = MobiDisplay.Get(100);
			
			bubbleFrontBig1 = Pools.CenteredContent.Create("luckybubble_bubble_big", this);
			bubbleFrontBig1.X = MobiDisplay.Get(376);
			bubbleFrontBig1.Y = MobiDisplay.Get(70);
			
			bubbleFrontMedium0 = Pools.CenteredContent.Create("luckybubble_bubble_medium", this);
			bubbleFrontMedium0.X = MobiDisplay.Get(164);
			bubbleFrontMedium0.Y = MobiDisplay.Get(120);
			
			bubbleFrontMedium1 = Pools.CenteredContent.Create("luckybubble_bubble_medium", this);
			bubbleFrontMedium1.X = MobiDisplay.Get(187);
			bubbleFrontMedium1.Y = MobiDisplay.Get(193);
			
			bubbleFrontMedium2 = Pools.CenteredContent.Create("luckybubble_bubble_medium", this);
			bubbleFrontMedium2.X = MobiDisplay.Get(407);
			bubbleFrontMedium2.Y = MobiDisplay.Get(242);
			
			bubbleFrontSmall0 = Pools.CenteredContent.Create("luckybubble_bubble_small", this);
			bubbleFrontSmall0.X = MobiDisplay.Get(318);
			bubbleFrontSmall0.Y = MobiDisplay.Get(224);
			
			bubbleFrontSmall1 = Pools.CenteredContent.Create("luckybubble_bubble_small", this);
			bubbleFrontSmall1.X = MobiDisplay.Get(484);
			bubbleFrontSmall1.Y = MobiDisplay.Get(114);
			
			// Created with new rather than taken from the pool and added as a child; Destroy
			// releases it explicitly.
			luckyBubble = new LuckyBubble();
			luckyBubble.X = titleBubble.Width * 0.5F;
			luckyBubble.Y = titleBubble.Height * 0.5F - MobiDisplay.Get(30);
			AddChild(luckyBubble);
			
			// From here on every piece moves to its hidden start state. The positions and saved Y
			// values above are the rest state that Show returns to.
			bubbleBackBig.Scale = 0;

            titleBubble.Scale = 0.4F;
            titleBubble.Y += MobiDisplay.Get(500);
			titleLucky.Scale = 0.4F;
			titleLucky.Y += MobiDisplay.Get(500);
			
			starLeft.Y += MobiDisplay.Get(200);
			starRight.Y += MobiDisplay.Get(200);
			
			starLeft.Rotation = 300;
			starRight.Rotation = -300;
			
			bubbleFrontBig0.Scale = 0;
			bubbleFrontBig1.Scale = 0;
			bubbleFrontMedium0.Scale = 0;
			bubbleFrontMedium1.Scale = 0;
			bubbleFrontMedium2.Scale = 0;
			bubbleFrontSmall0.Scale = 0;
			bubbleFrontSmall1.Scale = 0;
		}
		
		/// <summary>
		/// CurrentTarget is the WaiterCommand made in Hide. The listener is removed so the command
		/// no longer references this title, then the same notif is passed on through this
		/// container's own dispatch.
		/// </summary>
		private void completeHandler(Notif n)
		{
			NotifDispatcher d = n.CurrentTarget;
			d.RemoveNotifListener(Notif.COMPLETE, completeHandler);
			DispatchNotif(n);
		}
		
		public void Show()
		{
			Show(0.0F);
		}
		
		public void Show(float delay)
		{
			// Every Show tween is offset by the caller's delay. The last to settle is
			// bubbleFrontBig0, at delay + 0.55 + 0.5 = delay + 1.05 seconds. Show raises no
			// completion notif.
			Tween.Create(titleBubble).Delay(delay + 0.025F).To(0.4F, TweenParams.Create().PositionY(posYtitleBubble).Scale(1).Easing(Back.EaseOut));
			Tween.Create(titleLucky).Delay(delay).To(0.4F, TweenParams.Create().PositionY(posYtitleLucky).Scale(1).Easing(Back.EaseOut));
			
			Tween.Create(bubbleBackBig).Delay(delay + 0.38F).To(0.4F, TweenParams.Create().Scale(1).Easing(Back.EaseOut));
			Tween.Create(bubbleFrontBig0).Delay(delay + 0.55F).To(0.5F, TweenParams.Create().Scale(1).Easing(Back.EaseOut));
			Tween.Create(bubbleFrontBig1).Delay(delay + 0.38F).To(0.5F, TweenParams.Create().Scale(1).Easing(Back.EaseOut));
			Tween.Create(bubbleFrontMedium0).Delay(delay + 0.4F).To(0.4F, TweenParams.Create().Scale(1).Easing(Back.EaseOut));
			Tween.Create(bubbleFrontMedium1).Delay(delay + 0.38F).To(0.5F, TweenParams.Create().Scale(1).Easing(Back.EaseOut));
			Tween.Create(bubbleFrontMedium2).Delay(delay + 0.45F).To(0.5F, TweenParams.Create().Scale(1).Easing(Back.EaseOut));
			Tween.Create(bubbleFrontSmall0).Delay(delay + 0.52F).To(0.4F, TweenParams.Create().Scale(1).Easing(Back.EaseOut));
			Tween.Create(bubbleFrontSmall1).Delay(delay + 0.37F).To(0.4F, TweenParams.Create().Scale(1).Easing(Back.EaseOut));
			
			// Stars end at their saved Y, which excludes the 200 the constructor added, so they
			// come back to rest flanking the word.
			Tween.Create(starLeft).Delay(delay + 0.4F).To(0.4F, TweenParams.Create().PositionY(posYStarLeft).Rotation(0).Easing(Back.EaseOut));
			Tween.Create(starRight).Delay(delay + 0.5F).To(0.4F, TweenParams.Create().PositionY(posYStarRight).Rotation(0).Easing(Back.EaseOut));
			
			luckyBubble.Show(delay + 0.4F, false);
		}
		
		public void Hide()
		{	
			// The inner bubble starts hiding at once, ahead of the staggered tweens below.
			luckyBubble.HideNoKill(0.0F);
			
			Tween.Create(bubbleBackBig).To(0.4F, TweenParams.Create().Scale(0).Easing(Back.EaseIn));
			Tween.Create(bubbleFrontBig0).Delay(0.1F).To(0.5F, TweenParams.Create().Scale(0).Easing(Back.EaseIn));
			Tween.Create(bubbleFrontBig1).To(0.5F, TweenParams.Create().Scale(0).Easing(Back.EaseIn));
			Tween.Create(bubbleFrontMedium0).Delay(0.1F).To(0.4F, TweenParams.Create().Scale(0).Easing(Back.EaseIn));
			Tween.Create(bubbleFrontMedium1).Delay(0.15F).To(0.5F, TweenParams.Create().Scale(0).Easing(Back.EaseIn));
			Tween.Create(bubbleFrontMedium2).To(0.5F, TweenParams.Create().Scale(0).Easing(Back.EaseIn));
			Tween.Create(bubbleFrontSmall0).Delay(0.1F).To(0.4F, TweenParams.Create().Scale(0).Easing(Back.EaseIn));
			Tween.Create(bubbleFrontSmall1).Delay(0.05F).To(0.4F, TweenParams.Create().Scale(0).Easing(Back.EaseIn));
			
			// Stars leave toward their saved Y plus 200, back where the constructor put them.
			Tween.Create(starLeft).Delay(0.3F).To(0.4F, TweenParams.Create().PositionY(posYStarLeft + MobiDisplay.Get(200)).Rotation(200).Easing(Back.EaseIn));
			Tween.Create(starRight).Delay(0.2F).To(0.4F, TweenParams.Create().PositionY(posYStarRight + MobiDisplay.Get(200)).Rotation(200).Easing(Back.EaseIn));
			
			// titleBubble's tween ends latest, at 0.45 + 0.4 = 0.85 s (titleLucky 0.8, stars 0.7
			// and 0.6, bubbles at most 0.65). Attaching the waiter to it means COMPLETE fires only
			// after every tween started here has played.
			WaiterCommand c = new WaiterCommand();
			c.AddNotifListener(Notif.COMPLETE, completeHandler);
			
			Tween.Create(titleBubble).Delay(0.45F).To(0.4F, TweenParams.Create().PositionY(posYtitleBubble + MobiDisplay.Get(500)).Scale(0.4F).Easing(Back.EaseIn).OnComplete(c));
			Tween.Create(titleLucky).Delay(0.4F).To(0.4F, TweenParams.Create().PositionY(posYtitleLucky + MobiDisplay.Get(500)).Scale(0.4F).Easing(Back.EaseIn));
		}

        public override void Destroy()
        {
            // Destroyed before base.Destroy, while this container still holds it as a child.
            luckyBubble.Destroy();

            base.Destroy();
        }
	}
}
