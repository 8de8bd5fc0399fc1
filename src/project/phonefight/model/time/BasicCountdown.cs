/*
 * Countdown that registers itself with the scene's TimeManager when constructed and is then driven
 * by it. TimeManager pushes elapsed time, with sleep periods already subtracted, into
 * UpdateElapsedTime, and the getters return the values stored there. Once remaining time reaches
 * zero, the countdown unregisters itself, clamps remaining to zero and dispatches an
 * "onEndCountdown" TimeNotif.
 */
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.time {
	
	public class BasicCountdown : NotifDispatcher, ICountdown, ITimeAware {
		
		protected DateTime startDate=DateTime.MinValue;
		protected TimeSpan duration;
		
		protected TimeSpan elapsed;
		protected TimeSpan remaining;
		
		public BasicCountdown(DateTime startDate, TimeSpan duration) {
			this.startDate=startDate;
			this.duration=duration;
			
			MainScene.Scene.TimeManager.AddTimeListener( this );
		}
		
		public virtual void UpdateElapsedTime(TimeSpan elapsed){
			this.elapsed = elapsed;
			remaining = duration.Subtract(elapsed);
			
			// Example: duration 60 s and elapsed 75 s give remaining -15 s, which is then stored
			// and reported as zero.
			if ( remaining.CompareTo(TimeSpan.Zero) <=0 ) {
				MainScene.Scene.TimeManager.RemoveTimeListener( this );
		
				remaining = TimeSpan.Zero;
				DispatchNotif( new TimeNotif( "onEndCountdown" ) );
			}
			
		}
		
		//------
		
		public virtual DateTime GetStartDate(){
			return startDate;
		}
		
		//----
		
		public virtual TimeSpan GetDuration (){
			return duration;
		}
		
		public virtual TimeSpan GetRemaingTime(){
			return remaining;
		}
		
		public virtual TimeSpan GetElapsedTime(){
			return elapsed;
		}
		
		public override void Destroy() {
			MainScene.Scene.TimeManager.RemoveTimeListener( this );
			base.Destroy();
		}
	}
}
