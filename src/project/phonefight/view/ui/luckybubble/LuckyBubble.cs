/*
 * Animated gift-in-a-bubble display built from two pooled centered contents. Show scales both
 * parts in with elastic tweens, the gift 0.1 s after the bubble, and can chain a
 * StartBubbleCommand that begins the bobbing motion. Hide stops the motion, grows both parts to
 * 1.5 times their scale while fading them, and KillBubbleCommand destroys the bubble when the
 * bubble tween finishes. Alive is true while the per-frame motion handler is registered.
 * HideNoKill plays the same burst without destroying the bubble or marking it hidden.
 */
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.luckybubble
{
	/**
	 * Bulle cadeau.
	 */
	public class LuckyBubble : Container
	{
		private CenteredContent gift;
		private CenteredContent bubble;

		private bool isHidden;

		// mouvement animee
		private float py;
		private float vy;
		/// <summary>
		/// The per-frame phase step is random in [0.05, 0.1], so a full bob cycle takes about 2π/dy
		/// frames, roughly 63 to 126.
		/// </summary>
		private float dy;
		
		public bool Alive;

		/**
		 * Construction de la bulle.
		 */
		public LuckyBubble() : base()
		{
			bubble = Pools.CenteredContent.Create( "luckybubble_smallbubble", this );
			gift = Pools.CenteredContent.Create( "luckybubble_smallgift", this );
			// Places the gift a quarter of the width difference from the bubble's origin; for
			// example, widths 100 and 60 give x 10.
			gift.X = (bubble.Width - gift.Width) * 0.25f;
			
			bubble.Scale = gift.Scale = 0;

			dy = UnityEngine.Random.Range( 0.05f, 0.1f );
			
			isHidden = false;
			
			Alive = true;
		}

		private void enterFrameHandler( com.nordevo.fw.unity.notif.Notif n )
		{
			vy += dy;
			py = Mathf.Sin( vy );
			
			// Adding 0.3·sin(phase) each frame makes the bubble drift up and down instead of
			// moving steadily; at a phase near 1.57 it moves by about 0.3.
			YFloat += py * 0.3f;
		}
		 
		public void Reset()
		{
			
		}
		
		public void Explode()
		{
			Hide( 0 );
		}
		
		public void Explode( float delay )
		{
			Hide( delay );
		}

		public void Show( bool andStart )
		{
			Show( 0, andStart );
		}
		
		public void Fall( float delay )
		{
			Hide( 0 );
		}

		/**
		 * Affiche le cadeau et la bulle avec une animation, choisir si on commence l'animation apres ou non
		 */
		public void Show( float delay, bool andStart )
		{
			bubble.Scale = gift.Scale = 0;
			gift.Alpha = 1;
			Tween.Create( bubble )
				.Delay( delay )
				.To(1f, TweenParams.Create()
					.Scale( 1 )
					.Alpha( 1 )
					.Easing( Elastic.EaseOutWith(1.1f,0.8f) )
				);
			
			Tween tw = Tween.Create( gift )
				.Delay( delay+0.1f )
				.To(1f, TweenParams.Create()
					.Scale( 1 )
					.Easing( Elastic.EaseOutWith(1.1f,0.8f) )
				);
					
			if ( andStart )
				tw.Apply( TweenParams.Create().OnComplete( new StartBubbleCommand( this ) ) );
		}

		public void Hide()
		{
			Hide( 0 );
		}

		/**
		 * Cache le cadeau et la bulle avec une animation
		 */
		public void Hide( float delay )
		{
			// isHidden turns repeated Hide or Explode calls into no-ops, so the kill command is
			// queued only once.
			if (!isHidden)
			{
				isHidden = true;

				Stop();
				
				Tween.Create( bubble )
					.Delay( delay + 0.1f )
						.To(0.25f, TweenParams.Create()
						.Scale( 1.5f )
						.Alpha( 0 )
						.Easing( new EasingFunction( Quadratic.EaseOut ) )
						.OnComplete( new KillBubbleCommand( this ) )
					);
					
				Tween.Create( gift )
					.Delay( delay )
						.To(0.25f, TweenParams.Create()
						.Scale( 1.5f )
						.Alpha( 0 )
						.Easing( new EasingFunction( Quadratic.EaseOut ) )
					);
			}
		}
			
		public void HideNoKill( float delay )
		{
			Stop();
			
			Tween.Create( bubble )
				.Delay( delay + 0.1f )
					.To(0.25f, TweenParams.Create()
					.Scale( 1.5f )
					.Alpha( 0 )
					.Easing( new EasingFunction( Quadratic.EaseOut ) )
				);
				
			Tween.Create( gift )
				.Delay( delay )
					.To(0.25f, TweenParams.Create()
					.Scale( 1.5f )
					.Alpha( 0 )
					.Easing( new EasingFunction( Quadratic.EaseOut ) )
				);
		}

		/**
		 * Demarrage de l'animation de la bulle.
		 */
		public void Start()
		{
			Alive = true;
			Scene.DefaultScene.Framer.AddEnterFrameListener( enterFrameHandler );
		}
		
		/**
		 * Arret de l'animation de la bulle.
		 */
		public void Stop()
		{
			Alive = false;
			Scene.DefaultScene.Framer.RemoveEnterFrameListener( enterFrameHandler );
		}

		public override void Destroy()
		{
			Stop();

			bubble.Destroy();
			gift.Destroy();
			
			base.Destroy();
		}

		/// <summary>
		/// Interactivity is delegated to the bubble shape alone.
		/// </summary>
		public override bool Interactive
		{
			get
			{
				return bubble.Interactive;
			}
			set
			{
				bubble.Interactive = value;
			}
		}
	}

	public class StartBubbleCommand : TweenCommand
	{
		private LuckyBubble bubble;
		
		public StartBubbleCommand( LuckyBubble bubble )
		{
			this.bubble = bubble;
		}
		
		public override void Execute()
		{
			bubble.Start();
		}

		public override void Destroy ()
		{
			bubble = null;
		}
	}
	
	public class KillBubbleCommand : TweenCommand
	{
		private LuckyBubble bubble;
		
		public KillBubbleCommand( LuckyBubble bubble )
		{
			this.bubble = bubble;
		}
		
		public override void Execute()
		{
			bubble.Destroy();
		}

		public override void Destroy ()
		{
			bubble = null;
		}
	}
}
