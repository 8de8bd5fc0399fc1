using System;

namespace com.nordevo.project.phonefight.model.time {

	/// <summary>
	/// Anything that can be attached to a countdown and receive the elapsed time after each counted
	/// second.
	/// </summary>
	public interface ITimeAware {

		/**
		 * Nothing happens when you call UpdateElapsedTime.
		 * If you add ITimeAware instance to a countdown, the countdown
		 * automatically calls UpdateElapsed after counting each seconds.
		 */
		void UpdateElapsedTime (TimeSpan elapsed);

		/**
		 * Simple getter for getting the time the ITimeAware start the ticking.
		 * Use it to implements abstract call in subclass.
		 */
		DateTime GetStartDate ();

	}

}
