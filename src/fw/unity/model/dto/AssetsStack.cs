/*
 * Holds one loading batch: the asset ids to load, the UI ids they serve, a Priority, a completion
 * handler and an id. Only IsCanceled and IsOK can change after construction, and both start false.
 * The lists are kept as passed, so later changes made by the caller show through.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
namespace com.nordevo.fw.unity.model.dto
{
	public class AssetsStack
	{
		private List<string> 	assetsIDs;
		private List<string>	uisIDs;
		private Priority 		priority;
		private NotifHandler	handlerComplete;
		private string			id;
		private bool			isCanceled;
		private bool			isOK;

		public AssetsStack(List<string> assetsIDs, List<string> uisIDs, Priority priority, NotifHandler handlerComplete, string id) {
			this.assetsIDs		= assetsIDs;
			this.uisIDs			= uisIDs;
			this.priority		= priority;
			this.handlerComplete= handlerComplete;
			this.id				= id;
		}
		
		public List<string>			AssetsIDs		{ get { return assetsIDs; } }
		public NotifHandler			HandlerComplete	{ get { return handlerComplete; } }
		public string				Id				{ get { return id; } }
		public Priority				Priority		{ get { return priority; } }
		public List<string>			UisIDs			{ get { return uisIDs; } }
		
		public bool					IsCanceled		{ get { return isCanceled; }	set { isCanceled = value; } }
		public bool					IsOK			{ get { return isOK; }			set { isOK = value; } }
		
		/// <summary>
		/// Lists both id sets joined by commas; a null AssetsIDs or UisIDs makes this throw.
		/// </summary>
		public string				ToString()		{ return "AssetStack '"+Id+"' [IsCanceled = "+IsCanceled+"] [IsOk = "+IsOK+"] [Priority = "+Priority.Level+"] [AssetsIDs = ("+string.Join(",", AssetsIDs.ToArray())+")] [UisIDs = ("+string.Join(",", UisIDs.ToArray())+")]"; }
		
	}
}
