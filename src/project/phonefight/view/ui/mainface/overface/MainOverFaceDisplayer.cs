/*
 * Floats random reward bubbles across the main screen, one at a time. MainOverFaceDisplayer's
 * System.Timers timer fires off the Unity main thread, so each tick is deferred to the next frame
 * through the Framer. Only then may an OverFaceItem be created and added as a child. The displayer
 * calls Move on that item every frame. The item's Close dispatches OVERFACE_CLOSE, and the
 * displayer listens for it to destroy the item and free the slot. OverFaceBubbleGainLoss grants
 * its GainLoss when tapped, then closes itself.
 */
using System;
using System.Timers;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace com.nordevo.project.phonefight.view.ui.mainface.overface
{
	public class MainOverFaceDisplayer: Container
	{
		public const string OVERFACE_CLOSE	= "overface_close";
		
		private Timer 			timer;
		private ElapsedEventHandler timerHandler;
		private OverFaceItem 	overface;
		
		private System.Random	randomGenerator;
		
		public MainOverFaceDisplayer(MainFaceUI mf) : base()
		{
			timerHandler 	= new ElapsedEventHandler(onTimer);
			// First tick comes after 5 s; every later interval is re-randomized in
			// checkNextOverFaceItem.
			timer 			= new Timer(5000);
			timer.AutoReset = true;
			timer.Enabled 	= true;
			timer.Elapsed 	+= timerHandler;
			timer.Start();
			
			randomGenerator = new System.Random();
			
			MainScene.Scene.Framer.AddEnterFrameListener(onEnterFrame);
			AddNotifListener(OVERFACE_CLOSE, onOverFaceClose);
		}
		
		#region properties -------------------------------------------------------------------------
		
		private MobiState 			mobiState 			{ get { return MainScene.Scene.MobiManager.MobiState; } }
		
		#endregion //properties
		
		#region ------------------------------------------------------------------------ event handlers
		
		/// <summary>
		/// Destroys the current item and clears the slot, so the next timer tick is allowed to
		/// spawn a new one.
		/// </summary>
		private void	onOverFaceClose(Notif n)
		{
			overface.Destroy();
			overface = null;
		}
		
		private void onEnterFrame(Notif n)
		{
			if (overface != null)
				overface.Move();
		}
		
		private void onTimer(System.Object source, ElapsedEventArgs e)
		{
			// Elapsed runs on a thread-pool thread, so display work is pushed onto the next frame
			// instead of touching the scene here.
			MainScene.Scene.Framer.DeferCallForNextFrame(onTimerDefered);
		}

		private void onTimerDefered(Notif n)
		{
			checkNextOverFaceItem();
		}

		#endregion //event handlers
		
		#region ------------------------------------------------------------------------- methods
		
		private void checkNextOverFaceItem()
		{
			double p = randomGenerator.NextDouble();
			// Reschedules before the early return, so the timer keeps a random 5 to 17 s period
			// even while a bubble is shown; e.g. p = 0.5 gives 5000 + 6000 = 11000 ms.
			timer.Interval = 5000 + p * 12000;
			if (overface != null)
				return;
			overface = getNextOverFaceItem();
			if (overface != null)
				AddChild(overface);
		}
		
		private OverFaceItem getNextOverFaceItem()
		{
			// No bubbles appear before level index 5.
			if (MainScene.Scene.MobiManager.MobiState.LevelIndex < 5)
				return null;
			double p = randomGenerator.NextDouble();
			// Bands over p give: 11% for 100 WeakCurrency, 30% for 40, 44% for 5, 10% for one
			// lottery ticket, and 5% for the energy or fallback branch below.
			if (p >= 0.00 	&& p < 0.11)
				return new OverFaceBubbleGainLoss(new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, 100));
			if (p >= 0.11 	&& p < 0.41)
				return new OverFaceBubbleGainLoss(new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, 40));
			if (p >= 0.41 	&& p < 0.85)
				return new OverFaceBubbleGainLoss(new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, 5));
			if (p >= 0.85 	&& p < 0.95)
				return new OverFaceBubbleGainLoss(new GainLoss("state.LotteryTickets", GainLossOperation.ADDITION, false, 1));
			if (p >= 0.95 	&& p <= 1)
			{
				// Energy is granted only below its max; at the cap the bubble gives 5 WeakCurrency
				// instead.
				if (mobiState.ActionNRJ < mobiState.ActionNRJMax)
					return new OverFaceBubbleGainLoss(new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, false, 1));
				else
					return new OverFaceBubbleGainLoss(new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, 5));
			}
			return null;
		}
		#endregion //methods
		
		#region dispose ----------------------------------------------------------------------------
		
		/// <summary>
		/// Cancels any pending deferred tick so checkNextOverFaceItem cannot run after teardown,
		/// and detaches the handler before disposing the timer.
		/// </summary>
		public override void	Destroy()
		{
			if (overface != null)
				overface.Destroy();
			MainScene.Scene.Framer.RemoveEnterFrameListener(onEnterFrame);
			MainScene.Scene.Framer.CancelDeferedCall(onTimerDefered);
			timer.Stop();
			timer.Elapsed -= timerHandler;
			timer.Dispose();
			base.Destroy();
		}

		/// <summary>
		/// Only starts the item's shrink-and-fade tween; the item is destroyed later, through
		/// OVERFACE_CLOSE or Destroy.
		/// </summary>
		public void Close()
		{
			if (overface != null)
				overface.ForceToClose();
		}
		
		#endregion dispose
	}
	
	public class OverFaceItem: Container
	{
		public OverFaceItem() : base()
		{}

		public virtual void Move()
		{}
		
		public virtual void Close()
		{
			DispatchNotif(new Notif(MainOverFaceDisplayer.OVERFACE_CLOSE, true));
		}

		public virtual void Action()
		{
		
		}
		
		/// <summary>
		/// Shrinks to scale 0 and fades to alpha 0 over 0.4 s.
		/// </summary>
		public virtual void ForceToClose()
		{
			Tween.Create(this).To(.4f, TweenParams.Create().Scale(0).Alpha(0));
		}
	}

	public class OverFaceBubble : OverFaceItem
	{
		protected CenteredContent 	bubble;
		protected CenteredContent 	icon;
		
		protected Orientation 		side;
		protected float 			pitch;
		
		protected float 			yzero;
		
		/// <summary>
		/// Once set, Move stops advancing the bubble.
		/// </summary>
		protected bool				closing;
		
		/// <summary>
		/// Starts just off the left edge (its own width plus 10 scaled units), at a height of 600 ±
		/// 100 scaled units, with a random wave phase.
		/// </summary>
		public OverFaceBubble() : base()
		{
			bubble 		= Pools.CenteredContent.Create("shared_bubble_gift");
			bubble.Interactive = true;
			AddChild(bubble);
			
			X = -(bubble.Width + MobiDisplay.Get(10));
			Y = yzero = MobiDisplay.Get(600) + Random.Range(MobiDisplay.Get(-100), MobiDisplay.Get(100));
			pitch = Random.Range(0, Mathf.PI*2);
			
			bubble.AddNotifListener(TouchNotif.UP, onBubbleUp);
		}

		/// <summary>
		/// The listener is removed first, so further taps during the pop do nothing; the icon is
		/// hidden at once.
		/// </summary>
		protected virtual void onBubbleUp(Notif n)
		{
			MainScene.Scene.SoundManager.PlayFX("sound_fx_bubble_pop");
			bubble.RemoveNotifListener(TouchNotif.UP, onBubbleUp);
			closing = true;
			if (icon != null)
				RemoveChild(icon);
		}

		public override void Move()
		{
			if (!closing)
			{
				XFloat 	+= 1;
				// Vertical wave around yzero, with an amplitude of 100 scaled units and one cycle
				// per 2π·100 scaled units of X; the icon wobbles inside the bubble at 10 and 6
				// units.
				YFloat 	= yzero + Mathf.Cos(pitch + XFloat / MobiDisplay.Get(100)) * MobiDisplay.Get(100);
				if (icon != null)
				{
					icon.Y = -Mathf.Cos(pitch + XFloat / MobiDisplay.Get(100)) * MobiDisplay.Get(10);
					icon.X = Mathf.Sin(pitch + XFloat / MobiDisplay.Get(50)) * MobiDisplay.Get(6);
				}
				// The 800 limit is in raw units, unlike the scaled start position; at +1 per frame
				// the bubble then closes itself.
				if (XFloat > 800)
					Close();
			}
		}
		public override void	Destroy()
		{
			if (bubble != null)
				bubble.Destroy();
			if (icon != null)
				icon.Destroy();
			base.Destroy();
		}

		public virtual void Explose()
		{
			Close();
		}
		public override void Close()
		{
			base.Close();
		}
	}
	
	public class OverFaceBubbleGainLoss : OverFaceBubble
	{
		private GainLoss gain;
		
		public OverFaceBubbleGainLoss(GainLoss g) : base()
		{
			// A null gain falls back to 1 WeakCurrency.
			if (g != null)
				gain = g;
			else
				gain = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, 1);
			icon = Pools.CenteredContent.Create(gain.SpriteAssetIdMedium.SpriteID);
			AddChild(icon);
		}

		public OverFaceBubbleGainLoss() : this(null)
		{}

		protected override void onBubbleUp(Notif n)
		{
			base.onBubbleUp(n);
			// After 0.1 s the bubble grows to 1.5× and fades out over 0.25 s.
			Tween.Create(bubble).Delay(.1f).To(.25f, TweenParams.Create().Scale(1.5f).Alpha(0).Easing(Quadratic.EaseOut));
			MainScene.Scene.DispatchNotif(new GainLossAnimNotif(gain, GetRealScaledX(MainScene.Scene), GetRealScaledY(MainScene.Scene)));
			
			AnalyticsNotif analytics = new AnalyticsNotif();
			System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
			// For example, Target "state.WeakCurrency", Value "40", TargetValue
			// "state.WeakCurrency_40".
			parameters.Add("Target", gain.TargetPropId);
			parameters.Add("Value", gain.GainValueToInt.ToString());
			parameters.Add("TargetValue", gain.TargetPropId + "_" + gain.GainValueToInt.ToString());
			analytics.InitSimpleEvent("RandomBubbleTouched", parameters);
			MainScene.Scene.DispatchNotif(analytics);
			
			// Applies the reward, then notifies the displayer to remove this bubble.
			gain.Execute(null);
			Close();
		}
		
		public override void	Destroy()
		{
			base.Destroy();
		}
	}

	public class OverFaceBubbleHotDog : OverFaceBubble
	{
		public OverFaceBubbleHotDog() : base()
		{
			icon = Pools.CenteredContent.Create("shared_test_icon_hotdog");
			AddChild(icon);
		}
		
		protected override void onBubbleUp(Notif n)
		{
			base.onBubbleUp(n);
			Tween.Create(bubble).Delay(.1f).To(.25f, TweenParams.Create().Scale(1.5f).Alpha(0).Easing(Quadratic.EaseOut));
			Close();
		}
	}

	public class OverFaceBubbleLuckyBubble : OverFaceBubbleGainLoss
	{
		public OverFaceBubbleLuckyBubble() : base(new GainLoss("state.LotteryTickets", GainLossOperation.ADDITION, false, 1))
		{}

		protected override void onBubbleUp(Notif n)
		{
			base.onBubbleUp(n);
		}

		/// <summary>
		/// Dispatches a set-state notif naming "luckybubble" instead of granting a gain, then
		/// closes.
		/// </summary>
		public override void Explose()
		{
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "luckybubble", null));
			Close();
		}
	}
	
	/// <summary>
	/// Tween end command that triggers Explose on its bubble when executed, and drops the reference
	/// on Dispose.
	/// </summary>
	public class OverFaceBubbleExplosed : TweenCommand
	{
		private OverFaceBubble bubble;

		public OverFaceBubbleExplosed(OverFaceBubble b)
		{
			bubble = b;
		}
		
		public override void	Execute()
		{
			bubble.Explose();
		}
		
		public override void	Dispose()
		{
			bubble = null;
		}
	}
}
