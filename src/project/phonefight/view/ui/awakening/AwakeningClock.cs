/*
 * Shows a live analog clock next to a wake-up gauge, and raises ALARM_RING when the gauge fills.
 * The constructor calls Reset, which clears both wake-up values and then calls Start to hook
 * update onto the scene's per-frame notifications. Each frame moves the hands to the current time,
 * drains wakeUpLimit and eases wakeUpLevel toward it, then turns the gauge. Callers raise
 * wakeUpLimit through pushWakeUp. When the level passes 1, ring unhooks the frame handler and
 * dispatches the notification. Open and Close slide the whole container horizontally.
 */
using System;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.awakening
{
	public class AwakeningClock : Container
	{
		
		public const string ALARM_RING = "awakening_clock_alarm_ring";
		
		private Container clock;
		private CenteredContent clock_dial;
		private CenteredContent clock_mask;
		private CenteredContent hours_pointer;
		private CenteredContent minutes_pointer;
		private CenteredContent seconds_pointer;
		private CenteredContent clock_gauge;
		
		private Material red;
		private Shape bg;
		
		private DateTime time;
		
		/// <summary>
		/// wakeUpLevel is the value the gauge shows. wakeUpLimit is the target it chases.
		/// </summary>
		private float wakeUpLevel;
		private float wakeUpLimit;
		
		public float OpendedX = 0;
		
		public AwakeningClock()
		{	
			clock = Pools.Container.Create ();
			bg = Pools.Shape.Create ( "awakening_clock_bg" );
			clock_dial = Pools.CenteredContent.Create ( "awakening_clock_dial" );
			clock_mask = Pools.CenteredContent.Create ( "awakening_clock_mask" );
			hours_pointer = Pools.CenteredContent.Create ( "awakening_clock_hour" );
			minutes_pointer = Pools.CenteredContent.Create ( "awakening_clock_minute" );
			seconds_pointer = Pools.CenteredContent.Create ( "awakening_clock_second" );
			clock_gauge = Pools.CenteredContent.Create ( "awakening_clock_gauge" );
			
			clock.AddChild ( clock_dial );
			clock.AddChild ( clock_gauge );
			clock.AddChild ( clock_mask );
			clock.AddChild ( hours_pointer );
			clock.AddChild ( minutes_pointer );
			clock.AddChild ( seconds_pointer );
			
			clock.X = clock.Width / 2 + MobiDisplay.Get( 10 );
			clock.Y = bg.Height / 2;
			
			AddChild( bg );
			AddChild ( clock );
			
			Reset();
		}
		
		public void Reset()
		{
			time = System.DateTime.Now;
			wakeUpLevel = 0.0f;
			wakeUpLimit = 0.0f;
			Start();
		}
		
		public void Start()
		{
			MainScene.Scene.Framer.AddEnterFrameListener (new NotifHandler(onFrame));
		}
		
		public void Stop()
		{
			MainScene.Scene.Framer.RemoveEnterFrameListener (new NotifHandler(onFrame));
		}
		
		private  void onFrame(Notif n )
		{
			update();
		}
		
		public void ring()
		{
			Stop ();
			
			DispatchNotif ( new Notif ( ALARM_RING, true ) );
		}
		
		public void update()
		{
			time = System.DateTime.Now;
			// This is integer arithmetic, so the hour hand only jumps on whole hours. At 15h the
			// angle is -15*360/12 = -450, the same angle as 3h.
			hours_pointer.Rotation = - time.Hour * 360/ 12;
			minutes_pointer.Rotation = - time.Minute * 360/ 60;
			seconds_pointer.Rotation = - time.Second * 360/ 60;

			// The target drains by 0.01 every frame and is clamped at 0, so a single push fades
			// away unless it is topped up.
			wakeUpLimit += -0.01f;
			
			if( wakeUpLimit < 0 ) wakeUpLimit = 0;
			
			
			// The level closes half the remaining gap each frame. From 0 with a target of 0.89 it
			// reads 0.445, so only a target above 1, such as two quick pushes give, can carry it
			// past 1.
			wakeUpLevel += (wakeUpLimit-wakeUpLevel)/2;
			
			// The level is clamped before ring stops the updates, so this last frame leaves the
			// gauge at its -180 end.
			if( wakeUpLevel > 1 ) { wakeUpLevel = 1; ring(); }
			
			clock_gauge.Rotation = -180*wakeUpLevel;
		}
		
		public void pushWakeUp( float w)
		{
			wakeUpLimit += w;
		}
		
		public void pushWakeUp()
		{
			pushWakeUp(0.9f);
		}
		
		public override void Destroy ()
		{
			MainScene.Scene.Framer.RemoveEnterFrameListener ( new NotifHandler(onFrame) );
			
			base.Destroy ();
		}
		
		public void Open()
		{
			Tween.Create( this ).To ( 1, TweenParams.Create().PositionX(OpendedX) );
		}
		
		public void Close()
		{
			Tween.Create( this ).To ( 1, TweenParams.Create().PositionX(1000)  );
		}
	}
}
