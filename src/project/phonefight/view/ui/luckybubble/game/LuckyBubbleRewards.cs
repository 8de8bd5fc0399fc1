/*
 * Shows three reward slots for a Lucky Bubble round and animates them in, filled, collected or
 * lost. The constructor creates three Reward children parked above view, Show drops them into
 * place, and AddReward fills them in order through a running index, optionally firing a particle
 * burst from under the filled slot. Collect or Lost then plays the ending, and Lost attaches
 * LoseAnimStartCmd to each child's tween so a Reward explodes as its rise begins.
 * RewardParticulesBehavior drives the coin, sim and ticket bursts and raises COMPLETE once its
 * particles have been killed.
 */
using System;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.particles;
using com.nordevo.fw.unity.collections.pools;
using System.Diagnostics;

using String = System.String;
using UnityEngine;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;


namespace com.nordevo.project.phonefight.view.ui.luckybubble.game
{
    public class LuckyBubbleRewards : Container
    {
        /// <summary>
        /// Child index of the next slot AddReward fills; it relies on the three Rewards being the
        /// first children, so at most three rewards can be added.
        /// </summary>
        private int currentRewardId;

        public LuckyBubbleRewards ()
		{
			Reward reward;
			// Slots are laid out left to right from x = -160 scaled units, each next one shifted
			// by the previous slot's width plus 5, and parked at y = -255 until Show lowers them.
			int x = -MobiDisplay.Get(160);

			for (int i = 0, n = 3; i < n; i++) 
			{
				reward = new Reward();
				reward.X = x;
				reward.Y = -MobiDisplay.Get (255);
				AddChild(reward);
				
				x += (int)(reward.Width + MobiDisplay.Get(5f));
			}
		}

		/// <summary>
		/// Latest burst; each new effect destroys the previous one first, so this field holds at
		/// most one emitter.
		/// </summary>
		private ParticulesEmitter emitter;

        private void addSpecialEffect(float x, float y, string type, int nbr = 50)
        {
			if(emitter != null)
			{
				emitter.Destroy();
			}

			// Counts above 20 are capped at 20, and a negative count, such as the -1 passed by the
			// shorter AddReward overloads, becomes 50; the cap is checked first, so that 50 is
			// never capped, and zero passes through unchanged.
			if(nbr > 20)
			{
				nbr = 20;
			}

			if(nbr < 0)
			{
				nbr = 50;
			}

			// Item, skin and unrecognised types spray rotating stars from the luckybubble sheet;
			// coin, sim and ticket use RewardParticulesBehavior, built from the emitter's
			// scene-scaled position after it has been added as a child.
			switch (type)
			{
				case "item":
		            emitter = new ParticulesEmitter("luckybubble", nbr);
	                emitter.X = x;
					emitter.Y = y;
	                emitter.AutoDestroy = true;
	                emitter.AddSpriteId("luckybubble_star_left");
	                emitter.AddSpriteId("luckybubble_star_right");
	                AddChild(emitter);
	                emitter.Start(new RotationalDiffusionBehavior(false));
					break;
				case "skin":
		            emitter = new ParticulesEmitter("luckybubble", nbr);
                    emitter.X = x;
					emitter.Y = y;
	                emitter.AutoDestroy = true;
	                emitter.AddSpriteId("luckybubble_star_left_blue");
	                emitter.AddSpriteId("luckybubble_star_right_blue");
	                AddChild(emitter);
	                emitter.Start(new RotationalDiffusionBehavior(false));
					break;
				case "coin":
		            emitter = new ParticulesEmitter("shared", nbr);
					emitter.X = x;
					emitter.Y = y;
					emitter.AutoDestroy = true;
		            emitter.AddSpriteId("shared_icon_coin");
		            AddChild(emitter);
					emitter.Start(new RewardParticulesBehavior(emitter.GetRealScaledX(MainScene.Scene), emitter.GetRealScaledY(MainScene.Scene), MobiDisplay.Get(330)));
					break;
				case "sim":
		            emitter = new ParticulesEmitter("shared", nbr);
					emitter.X = x;
					emitter.Y = y;
					emitter.AutoDestroy = true;
		            emitter.AddSpriteId("shared_icon_sim");
		            AddChild(emitter);
					emitter.Start(new RewardParticulesBehavior(emitter.GetRealScaledX(MainScene.Scene), emitter.GetRealScaledY(MainScene.Scene), MobiDisplay.Get(400)));
					break;
                case "ticket":
		            emitter = new ParticulesEmitter("shared", nbr);
					emitter.X = x;
					emitter.Y = y;
					emitter.AutoDestroy = true;
		            emitter.AddSpriteId("shared_icon_ticket");
		            AddChild(emitter);
					emitter.Start(new RewardParticulesBehavior(emitter.GetRealScaledX(MainScene.Scene), emitter.GetRealScaledY(MainScene.Scene), MobiDisplay.Get(50)));
					break;
				default:
		            emitter = new ParticulesEmitter("luckybubble", nbr);
	                emitter.X = x;
					emitter.Y = y;
	                emitter.AutoDestroy = true;
	                emitter.AddSpriteId("luckybubble_star_left");
	                emitter.AddSpriteId("luckybubble_star_right");
	                AddChild(emitter);
	                emitter.Start(new RotationalDiffusionBehavior(false));
					break;
			}
        }

        
        
        /// <summary>
        /// Fills the next slot with a pooled sprite only, with no subtitle and no particle effect.
        /// </summary>
        public void AddReward(string spriteId)
        {
			Reward reward = (Reward)GetChildAt(currentRewardId);
			reward.SetContent(spriteId);
            currentRewardId++;
        }

        public void AddReward(string spriteId, string assetId)
        {
            AddReward(spriteId, assetId, null);
        }

        public void AddReward(string spriteId, string assetId, string withSpecialEffect)
        {
            AddReward(spriteId, assetId, withSpecialEffect, -1);
        }

        /// <summary>
        /// A positive nbr is both shown as a subtitle and used as the particle count, so nbr = 3
        /// shows "x 3" and emits 3 particles; the -1 from the shorter overloads shows no subtitle.
        /// The burst starts at the slot's X and at its Y plus its height.
        /// </summary>
        public void AddReward(string spriteId, string assetId, string withSpecialEffect, int nbr)
        {
			Reward reward = (Reward)GetChildAt(currentRewardId);
			reward.SetContent(spriteId, assetId);
			if (nbr > 0)
			{
				reward.SetSubtitle("x " + nbr);
			}

			if(withSpecialEffect != null)
			{
				addSpecialEffect(reward.X, reward.Y + reward.Height, withSpecialEffect, nbr);
			}
            currentRewardId++;
        }
        
        /// <summary>
        /// Staggers Reward children by 0.1 s in child order, so three slots start at 0, 0.1 and 0.2
        /// s; other children, such as an attached emitter, are skipped and do not advance the
        /// delay.
        /// </summary>
        public void Collect()
        {
            float delay = 0f;

			DisplayObject d;
			for(int i = 0, n = NumChildren; i<n; i++)
			{
				d = GetChildAt(i);
				if(d is Reward)
				{
					(d as Reward).Collect(delay);
					delay += 0.1f;
				}
			}
        }
        
        /// <summary>
        /// Walks children from last to first, but each delay depends on the child's index: with
        /// three slots, child 0 rises at 1.0 s, child 1 at 1.2 s and child 2 at 1.4 s. Every child
        /// is moved back to -255, but only Reward children explode.
        /// </summary>
        public void Lost()
        {
            int i = NumChildren;
            while((--i) > -1)
            {
                DisplayObject child = GetChildAt(i);
                Tween.Create(child)
                    .Delay(1f + i * 0.2f)
                    .To(0.4f, TweenParams.Create()
                        .PositionY(-MobiDisplay.Get(255))
                        .Easing(new EasingFunction(Quadratic.EaseIn))
						.OnStart(new LoseAnimStartCmd(child))
                        );

            }
        }
        
        /// <summary>
        /// Expects the first three children to exist; each drops to y = -60 after the given delay,
        /// staggered by 0.075 s.
        /// </summary>
        public void Show(float delay)
        {
            Tween.Create(GetChildAt(0))
                .Delay(delay)
                .To(0.4f, TweenParams.Create()
                    .PositionY(-MobiDisplay.Get(60))
                    .Easing(Back.EaseOut));

            Tween.Create(GetChildAt(1))
                .Delay(delay + 0.075f)
                .To(0.4f, TweenParams.Create()
                    .PositionY(-MobiDisplay.Get(60))
                    .Easing(Back.EaseOut));

            Tween.Create(GetChildAt(2))
                .Delay(delay + 0.15f)
                .To(0.4f, TweenParams.Create()
                    .PositionY(-MobiDisplay.Get(60))
                    .Easing(Back.EaseOut));
        }

        /// <summary>
        /// Checks the child count before each tween so it also works with fewer children; the
        /// middle slot leaves first, the right one 0.15 s later and the left one after 0.75 s.
        /// </summary>
        public void Hide()
        {
			if(NumChildren > 0)
			{
				Tween.Create(GetChildAt(0))
					.Delay(.75f)
					.To(0.4f, TweenParams.Create().PositionY(-MobiDisplay.Get(255f)).Easing(Back.EaseIn));
			}
			
			if(NumChildren > 1)
			{
				Tween.Create(GetChildAt(1))
					.To(0.4f, TweenParams.Create().PositionY(-MobiDisplay.Get(255f)).Easing(Back.EaseIn));
			}
			
			if(NumChildren > 2)
			{
				Tween.Create(GetChildAt(2))
					.Delay(.15f)
					.To(0.4f, TweenParams.Create().PositionY(-MobiDisplay.Get(255f)).Easing(Back.EaseIn));
			}
        }

		public override void Destroy()
		{
			if(emitter != null)
			{
				emitter.Destroy();
				emitter = null;
			}
			base.Destroy ();
		}
    }

	/// <summary>
	/// Runs as a tween's OnStart callback, so the explosion plays when the slot starts rising
	/// rather than when Lost is called.
	/// </summary>
	public class LoseAnimStartCmd : TweenCommand
	{
		private DisplayObject d;
		public LoseAnimStartCmd(DisplayObject d)
		{
			this.d = d;
		}

		public override void Execute ()
		{
			if(d is Reward)
			{
				(d as Reward).Explode();
			}
		}
	}

	/// <summary>
	/// One slot made of a background plus optional pooled content, a subtitle and an explosion
	/// clip; hasContent decides which Collect animation plays.
	/// </summary>
	public class Reward : CenteredContent
    {
        private Shape bg;
        private CenteredContent content;
        private MobiTextField subtitle;
		private MovieClip explosion;

		private bool hasContent;

        public Reward ()
        {
            this.bg = Pools.Shape.Create("luckybubble_itembg");
            AddChild(bg);

			// Created up front but only added to the display list by SetSubtitle.
			subtitle = new MobiTextField("font_tekton_25");
        }

		/// <summary>
		/// Content grows from scale 0 to 1 after 0.15 s while the whole slot moves to y = 70,
		/// replacing the -60 that Show set.
		/// </summary>
		private void animateContent()
		{
			content.Scale = 0f;
			AddChild(content);
			Tween.Create(content).Delay(.15f).To(0.25f, TweenParams.Create().Scale(1f).Easing(Back.EaseOut));
			Tween.Create(this).To(0.4f, TweenParams.Create().PositionY(MobiDisplay.Get(70f)).Easing(Back.EaseOut));
		}
		

		public void SetSubtitle(string sub)
		{
			subtitle.Text = sub;
			AddChild(subtitle);
			// Aligned to the background's bottom edge, then shifted a further 12 scaled units.
			UDisplay.align(subtitle, bg, DisplayAlign.Bottom).Y += MobiDisplay.Get(12);
		}
        
        public void SetContent(string spriteId)
        {

			content = Pools.CenteredContent.Create(spriteId);
			animateContent();
			hasContent = true;
        }

        /// <summary>
        /// Wraps the asset sprite in an empty pooled container so animateContent scales the
        /// container rather than the sprite itself.
        /// </summary>
        public void SetContent(string spriteId, string assetId)
        {
            content = Pools.CenteredContent.Create();
			content.AddChild(Pools.Shape.Create(spriteId, assetId));
			animateContent();
			hasContent = true;
        }
        
        /// <summary>
        /// baseY is read once so both legs are relative to where the slot stands: with content it
        /// moves to baseY + 150 over 0.2 s, then to baseY - 150 while turning 280 degrees and
        /// shrinking to 0; an empty slot fades out while moving to baseY - 150.
        /// </summary>
        public void Collect(float delay)
        {
			float baseY = Y;

			if(hasContent)
			{
				Tween.Create(this)
					.Delay(delay)
					.To(0.2f, TweenParams.Create().PositionY(baseY + MobiDisplay.Get(150f)).Easing(new EasingFunction(Quadratic.EaseOut)))										
					
					.To(0.35f, TweenParams.Create().PositionY(baseY - MobiDisplay.Get(150f)).Rotation(280f).Scale(0f).Easing(new EasingFunction(Quadratic.EaseIn)));

				// Starts 0.1 s after the slot's own tween and moves the content to local y = 150
				// at full alpha.
				Tween.Create(content)
					.Delay(delay + 0.1f)
					.To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(150f)).Alpha(1f).Easing(new EasingFunction(Quadratic.EaseOut)));
			}else
			{
				Tween.Create(this)
					.Delay(delay)
					.To(0.4f, TweenParams.Create().Alpha(0f).PositionY(baseY - MobiDisplay.Get(150f)).Easing(Back.EaseIn));
			}
        }

		/// <summary>
		/// Drops the content, so a later Collect takes the empty-slot path, and replaces any
		/// explosion still playing instead of stacking a second one.
		/// </summary>
		public void Explode()
		{
			if(content != null)
			{
				content.Destroy();
				content = null;
				hasContent = false;
			}

			if(explosion != null)
			{
				explosion.Destroy();
				explosion = null;
			}
			explosion = new MovieClip("luckybubble_bombe_bulle_", 1, 5);
			// Offsets by half the clip's size to centre it on the slot.
			explosion.X = -explosion.Width * .5f;
			explosion.Y = -explosion.Height * .5f;
			explosion.Loop = false;
			explosion.Exposition = 5;
			explosion.AutoDestroy = true;
			explosion.Play();
			// clipCompleteHandler removes and destroys the clip when it finishes; Destroy removes
			// this listener if the slot is torn down first.
			explosion.AddNotifListener(Notif.COMPLETE, clipCompleteHandler);
			AddChild(explosion);
		}


		private void clipCompleteHandler(Notif n)
		{
			explosion.RemoveNotifListener(Notif.COMPLETE, clipCompleteHandler);
			RemoveChild(explosion);
			explosion.Destroy();
			explosion = null;
		}

		public override void Destroy ()
		{
			if(content != null)
			{
				content.Destroy();
				content = null;
			}
			
			if(subtitle != null)
			{
				subtitle.Destroy();
				subtitle = null;
			}

			if(explosion != null)
			{
				explosion.RemoveNotifListener(Notif.COMPLETE, clipCompleteHandler);
				explosion.Destroy();
				explosion = null;
			}
			base.Destroy ();
		}
    }
    
	/// <summary>
	/// Makes each particle fall along a wavy path and raises COMPLETE when the number of killed
	/// particles reaches Count.
	/// </summary>
	public class RewardParticulesBehavior : ParticulesBehavior
	{
		int killedCount;
		private float initX;
		private float initY;
		private float endX;

	    public RewardParticulesBehavior(float x, float y, float ex)
	    {
			initX = x;
			initY = y;
			endX = ex;
	    }
	    
	    protected override void init()
	    {
	        for (Particule p = Head; p != null; p = p.Next)
	        {
				reset(p);
	        }
	    }
	    
		/// <summary>
		/// Each particle starts at the origin with no horizontal speed, a random phase Tx in [0,
		/// 2π) and a fall speed of 15 to 20 scaled units per update.
		/// </summary>
		private void reset(Particule p)
		{
			p.X = 0;
			p.Y = 0;
			p.Vx = 0;
			
			p.Tx = UnityEngine.Random.Range(0f, Mathf.PI * 2);

			p.Vy = MobiDisplay.Get(15) + UnityEngine.Random.Range(0f, MobiDisplay.Get(5f));
		}
	    
	    public override void Update()
	    {
	        for(Particule p = this.Head; p != null; p = p.Next)
	        {
				// Past 1000 scaled units a particle is parked far to the left, and the Killed flag
				// makes sure it is counted only once.
				if(p.Y  > MobiDisplay.Get(1000f))
				{
					if(!p.Killed)
					{
						p.X = -MobiDisplay.Get(2000);
						kill(p);
					}
				}else
				{
					// Tx is both the cosine phase and a start gate: a particle stays parked until
					// Tx exceeds its Id, and Tx grows by 0.5 per update. With Id 4 and a starting
					// Tx of 1.0, Tx is still 4.0 on the seventh update, so the particle starts
					// moving on the eighth.
					if(p.Tx > p.Id)
					{
						// X swings 50 scaled units either side of -25 while Y grows by Vy.
						p.X = MobiDisplay.Get(-25) + Mathf.Cos(p.Tx) * MobiDisplay.Get(50);
						p.Y += p.Vy;
					}else
					{
						p.X = -MobiDisplay.Get(2000);
					}

					p.Tx += 0.5f;
				}
	        }
	    }

	    public void kill(Particule p)
	    {
			p.Killed = true;
			killedCount++;

			// Fires when the killed count reaches Count, which the Killed guard in Update lets
			// happen at most once per particle.
			if(killedCount >= Count)
			{
				DispatchNotif(new Notif(Notif.COMPLETE));
			}
	    }
	}
}
