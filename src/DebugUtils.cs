/*
 * Keeps a static registry of named log channels, which Channel creates on first lookup, each with
 * its own mute and timestamp flags. The instance Log methods drop messages from muted channels and
 * add a UTC time prefix when timed. They then pass the message to the static LOG/WARN/ERROR, which
 * write to Unity's console only while DEBUG_ON is set. Muting depends on three shared pieces of
 * state: each channel's flag, MUTE_ALL and the authorized list. Unmuting a channel adds it to that
 * list and muting removes it, and while MUTE_ALL is set, Channel mutes any channel that is not
 * listed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using com.nordevo.fw.unity.utils;

public class DebugUtils
{
	#region interface
	public const string CHANNEL_FW				= "fw";
	public const string CHANNEL_FW_ANALYTICS	= "fwAnalytics";
	public const string CHANNEL_FW_SOUNDS		= "fwSounds";
	
	public static bool DEBUG_ON					= true;
	private static bool MUTE_ALL 				= false;
	
	private string channel;
	private bool isMuted;
	private bool isTimed = true;
	
    private static Dictionary<string, DebugUtils> channels 	   = new Dictionary<string, DebugUtils>();
	private static List<string>                   autorizedChannels = new List<string>();
	
	
	private DebugUtils(string channelID)
	{
		channel = channelID;
	}
	
	public static void LOG(object message)
	{
		if(!DEBUG_ON) return;
		
		UnityEngine.Debug.Log(message);
	}
	
	public static void WARN(object message)
	{
		if(!DEBUG_ON) return;
		UnityEngine.Debug.LogWarning(message);
	}

	public static void ERROR(object message)
	{
		if(!DEBUG_ON) return;
		UnityEngine.Debug.LogError(message);
	}
	
	public static bool MuteChannel(string channelID)
	{
		return MuteChannel(channelID, true);
	}
	
	public static bool MuteChannel(string channelID, bool mute)
	{
		// The lookup creates the channel if it is missing; the method returns false without
		// changing anything when the channel already has the requested state.
		if(IsChannelMuted(channelID) == mute) return false;
		
		Channel(channelID).IsMuted = mute;
		return true;
	}
	
	public static void MuteAllChannels()
	{
		MuteAllChannels(true);
	}
	
	public static void MuteAllChannels(bool mute)
	{
		MUTE_ALL = mute;
		if(channels.Count > 0)
		{
			foreach(var pair in channels)
				MuteChannel(pair.Value.ChannelID, mute);
		}
	}
	
	public static void OnlyActivateChannels(List<string> channelIDs)
	{
		// Sets MUTE_ALL and mutes every registered channel, so channels created later start muted
		// unless they are listed; the listed channels are then unmuted, and created if needed.
		MuteAllChannels();
		autorizedChannels = new List<string>(channelIDs);
		
		if(channelIDs.Count > 0)
		{			
			foreach(string channelID in channelIDs)
			{
				if(Channel(channelID) != null)
					MuteChannel(channelID, false);
			}
		}
	}
	
	public static bool IsChannelMuted(string channelID)
	{
		return Channel(channelID).IsMuted;
	}

	public static DebugUtils Channel(string channelID)
	{
		DebugUtils val = null;
		
		if(!channels.TryGetValue(channelID, out val))
			channels.Add(channelID, val = new DebugUtils(channelID));
		
		// Not in the list, DEACTIVATE IT !
		if(MUTE_ALL && !autorizedChannels.Contains(channelID)) 
			val.IsMuted = true;
		
		return val;
	}	
	
	public static void Log(object message, string channelId)
	{
		Channel(channelId).Log(message);
	}
	
	private static string dateTimeToString
	{ get{ return DateUtils.DateToString(DateTime.UtcNow, "HH:mm:ss:fff"); }}
	
	public string ChannelID
	{ get{ return channel; } }
	
	public bool IsMuted
	{ 
		get
		{
			return isMuted;
		}
	    set
		{
			isMuted = value;
			
			// Keeps the authorized list in step with the flag, so a channel unmuted by hand passes
			// the MUTE_ALL check in Channel.
			if(!isMuted)
				autorizedChannels.Add(ChannelID);
			else
				autorizedChannels.Remove(ChannelID);
		}
	}
	
	public bool IsTimed
	{ 
		get{ return isTimed; }
		set{ isTimed = value; }
	}
	
	public void Log(object message)
	{
		if(IsMuted) return;
		
		// For example, "14:03:07:512 :: loaded" in UTC; the prefix turns any message object into a
		// string.
		if(isTimed) message = dateTimeToString + " :: " + message;
		DebugUtils.LOG(message);
	}
	
	public void LogWarning(object message)
	{
		if(IsMuted) return;
		
		if(isTimed) message = dateTimeToString + " :: " + message;
		DebugUtils.WARN(message);
	}
	
	public void LogError(object message)
	{
		if(IsMuted) return;
		
		if(isTimed) message = dateTimeToString + " :: " + message;
		DebugUtils.ERROR(message);
	}
	#endregion
}
