/*
 * Supplies per-action settings keyed by action name, with defaults that subclasses override: cost,
 * timeout, stacking method, the class to instantiate, and handler or parser objects.
 */
using System;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;

using StringUtils = com.nordevo.fw.unity.utils.StringUtils;

namespace com.nordevo.fw.unity.service
{
	public class BasicRemoteActionInformationsProvider
	{
		/// <summary>
		/// Prepended to the class name returned for a known action.
		/// </summary>
		private string sClassNamesPrefix = "com.nordevo.fw.unity.service.";

		
		public BasicRemoteActionInformationsProvider()
		{
		}
		
		public virtual float GetActionCost( string actionName )
		{
			// Both branches return 1.0, so every action costs the same until a subclass overrides
			// this.
			switch( actionName )
			{
			case BasicRemoteActionsList.RAGetDistantAssets:
				return 1.0f;
			default:
				return 1.0f;
			}
		}
		
		public virtual float GetActionTimeOut( string actionName )
		{
			return 10.0f; // default == 10 sec
		}
		
		public virtual RemoteActionStackingMethod GetActionStackingMethod( string actionName )
		{
			switch( actionName )
			{
			// The asset download uses the Exclu method; every other action stacks normally.
			case BasicRemoteActionsList.RAGetDistantAssets:
				return RemoteActionStackingMethod.Exclu;
			default:
				return RemoteActionStackingMethod.Normal;
			}
		}
		
		public virtual string GetFullQualifiedClassName( string actionName )
		{
			// Only getAssets maps to a class, the prefix plus RaGetDistantAssets; any other name
			// returns null.
			switch( actionName )
			{
			case BasicRemoteActionsList.RAGetDistantAssets:
				return sClassNamesPrefix + "RaGetDistantAssets";
			default:
				return null;
			}
		}
		
		public virtual System.Object GetParamsProviders( string actionName ) // we do not use callbacks/delegate here to privilegiate flexible design pattern instead
		{
			return null;
		}
		
		/// <summary>
		/// This hook and the ones below all return null by default.
		/// </summary>
		public virtual System.Object GetResultHandlers( string actionName )
		{
			return null;
		}
		
		public virtual System.Object GetErrorHandlers( string actionName )
		{
			return null;
		}
		
		public virtual System.Object GetResultParsers( string actionName )
		{
			return null;
		}
		
		public virtual System.Object GetErrorParsers( string actionName )
		{
			return null;
		}
	}
}
