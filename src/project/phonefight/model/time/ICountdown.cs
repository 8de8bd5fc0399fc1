using System;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.model.time {

	/**
	 * 
	 * SEE ICountdown documentation for implementation details.
	 * 
	 * The only reason that justify the presence of the method UpdateElapsedTime(TimeSpan elapsed) is
	 * that classes which implements ITimeListener must have a Countdown instance.
	 * 
	 * I don't like this system because it is hard to test.
	 * 
	 *
	 * SEE ICountdown documentation for implementation details.
	 */

	public interface ICountdown : INotifDispatcher, ITimeAware {

		/// <summary>
		/// Remaining plus elapsed time should add up to this duration.
		/// </summary>
		TimeSpan GetDuration ();

		/// <summary>
		/// Time left before the countdown ends, shrinking as elapsed time grows.
		/// </summary>
		TimeSpan GetRemaingTime ();

		TimeSpan GetElapsedTime ();

	}
}
