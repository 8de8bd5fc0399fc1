/*
 * Queues generic server call parameters and signals the scene to send them. Call appends a
 * parameter and dispatches a "generic" ServiceCallNotif with immediate urgency.
 * GetNextServerCallParam then hands the parameters out oldest first.
 */
using System;
using System.Collections.Generic;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.service
{
	public class GenericServerCallsManager : AbstractModel
	{
		public const string GenericServerCallsManagerActorID = "GenericServerCallsManager";
		
		/// <summary>
		/// Used first-in first-out despite its name: Call appends at the end and
		/// GetNextServerCallParam takes index 0.
		/// </summary>
		private List<GenericServerCallParam> stack;
		
		public GenericServerCallsManager(string sceneId) : base(GenericServerCallsManagerActorID, sceneId)
		{
			stack = new List<GenericServerCallParam>();
		}
		
		public void Call(GenericServerCallParam param)
		{
			stack.Add(param);
			// One notification goes out per queued call, so each dispatch should be matched by one
			// GetNextServerCallParam.
			Scene.DispatchNotif(new ServiceCallNotif("generic", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));
		}
		
		public GenericServerCallParam GetNextServerCallParam()
		{
			// On an empty queue, returns a fresh parameter that snapshots scene state but has null
			// type, body and recipient.
			if (stack.Count < 1) return new GenericServerCallParam();  //empty param - should never happen
			GenericServerCallParam item = stack[0];
			// Removes by equality; with no Equals override shown, this removes the same object
			// taken from index 0.
			stack.Remove(item);
			return item;
		}
	}
}
