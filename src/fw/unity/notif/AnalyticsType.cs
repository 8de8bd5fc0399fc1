namespace com.nordevo.fw.unity.notif
{
	/// <summary>
	/// Kinds of analytics events; timed events come as start and end pairs.
	/// </summary>
	public enum AnalyticsType
	{
		SimpleEvent,
		Event = SimpleEvent, // name CmdSendAnalytics uses for a simple event
		TimedEventStart,
		TimedEventEnd,
		ErrorEvent,
		DemographicsEvent
	}

}
