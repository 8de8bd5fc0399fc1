/*
 * Static shortcuts that send framework messages to named DebugUtils channels, so each group can be
 * muted on its own: general messages go to the fw channel at three levels, while analytics and
 * sound messages have their own channels.
 */
using UnityEngine;
using com.nordevo.fw.unity.utils;

public class DebugFW
{
	#region public_interface
	public DebugFW ()
	{		
	}
	
	public static void LOG(object message)
	{
		DebugUtils.Channel(DebugUtils.CHANNEL_FW).Log(message);
	}
	
	public static void WARN(object message)
	{
		DebugUtils.Channel(DebugUtils.CHANNEL_FW).LogWarning(message);
	}

	public static void ERROR(object message)
	{
		DebugUtils.Channel(DebugUtils.CHANNEL_FW).LogError(message);
	}
	
	public static void LOG_ANALYTICS(object message)
	{
		DebugUtils.Channel(DebugUtils.CHANNEL_FW_ANALYTICS).Log(message);
	}

	public static void LOG_SOUND(object message)
	{
		// Only strings get the sound prefix; other objects pass through unchanged.
		if(message is string)
			message = "[SOUND LOG] => " + message;
		
		DebugUtils.Channel(DebugUtils.CHANNEL_FW_SOUNDS).Log(message);
	}
	#endregion
}
