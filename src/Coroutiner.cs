/*
 * Runs stacked RoutinePrio items one at a time on this MonoBehaviour, highest Priority.Level
 * first. StackCoroutine adds and sorts a routine, returns an id for it, and calls startCoroutines.
 * When idle, startCoroutines starts coroutineProcessor. When the head of the stack outranks the
 * running routine, it stops that routine and puts it back on the stack. coroutineProcessor moves
 * the head out of the waiting stores into the running fields, waits for the routine to end, then
 * starts the next.
 */
using UnityEngine;
using System.Collections.Generic;
using com.nordevo.fw.unity.coroutine;

public class Coroutiner : MonoBehaviour, ICoroutiner
{
	protected List<com.nordevo.fw.unity.coroutine.RoutinePrio> stackedCoroutines;
	/// <summary>
	/// Both maps cover waiting routines only. A RoutinePrio is a key in the reverse map, so the
	/// same instance can't be stacked twice while it waits.
	/// </summary>
	protected Dictionary<string, com.nordevo.fw.unity.coroutine.RoutinePrio> stackedCoroutinesWithIds;
	protected Dictionary<com.nordevo.fw.unity.coroutine.RoutinePrio, string> stackedIdsWithCoroutines;
	protected int coroutineIdHelper = 0;
	
	protected com.nordevo.fw.unity.coroutine.RoutinePrio runningCoroutine;
	protected string sRunningCoroutine;
	
	protected string coroutinerId;
	
	protected bool isInit = false;
	
	protected void init() {
		if(isInit) return;
		isInit = true;
		
		stackedCoroutines = new List<com.nordevo.fw.unity.coroutine.RoutinePrio> ();
		stackedCoroutinesWithIds = new Dictionary<string, com.nordevo.fw.unity.coroutine.RoutinePrio>();
		stackedIdsWithCoroutines = new Dictionary<RoutinePrio, string> ();
		coroutineIdHelper = 0;
	}
	
	public string Id {
		get { return coroutinerId; }
		set { coroutinerId = value; }
	}
	
	public virtual string StackCoroutine(com.nordevo.fw.unity.coroutine.RoutinePrio routine) {
		init ();
		stackedCoroutines.Add (routine);
		stackedCoroutines.Sort(delegate(com.nordevo.fw.unity.coroutine.RoutinePrio a, com.nordevo.fw.unity.coroutine.RoutinePrio b) {
			if(b.Priority.Level > a.Priority.Level) return 1;
			else if(a.Priority.Level > b.Priority.Level) return -1;
			return 0;
		});
		
		// With Id "menu_ServerCaller" and counter 3 this gives
		// "stacked_coroutine_menu_ServerCaller_id_3". The counter only grows, so ids from one
		// coroutiner don't repeat.
		string stackedCoroutineId = "stacked_coroutine_" + coroutinerId + "_id_" + coroutineIdHelper;
		coroutineIdHelper ++;
		stackedCoroutinesWithIds.Add(stackedCoroutineId, routine);
		stackedIdsWithCoroutines.Add(routine, stackedCoroutineId);
		
		startCoroutines ();
		
		return stackedCoroutineId;
	}
	
	protected virtual void restackCurrentCoroutine() {
		if(runningCoroutine == null) return;
		
		this.StopAllCoroutines();
		
		com.nordevo.fw.unity.coroutine.RoutinePrio oldValue = runningCoroutine;
		string oldId = sRunningCoroutine;
		// StopAllCoroutines also stopped the processor before it could clear these fields, so they
		// are cleared here. StackCoroutine needs them null to start the higher routine.
		sRunningCoroutine = null;
		runningCoroutine = null;
		// Stacking again makes a new id and starts the head of the stack. The routine's old id is
		// then put back in place of the new one, so ids held by callers stay valid.
		string newId = StackCoroutine(oldValue);
		if(stackedCoroutinesWithIds.Remove(newId)) {
			stackedCoroutinesWithIds.Add(oldId, oldValue);
			stackedIdsWithCoroutines[oldValue] = oldId;
		}
	}
	
	public virtual bool UnstackCoroutine(string stackedCoroutineId) {
		init();
		
		if(stackedCoroutineId == null) return false;
		if(stackedCoroutineId == sRunningCoroutine) {
			this.StopAllCoroutines();
			sRunningCoroutine = null;
			runningCoroutine = null;
			startCoroutines();
			return true;
		}else{
			if(!stackedCoroutinesWithIds.ContainsKey(stackedCoroutineId)) return false;
			RoutinePrio routinePrio = stackedCoroutinesWithIds[stackedCoroutineId];
			stackedCoroutines.Remove(routinePrio);
			stackedCoroutinesWithIds.Remove(stackedCoroutineId);
			stackedIdsWithCoroutines.Remove (routinePrio);
			return true;
		}
	}
	
	protected void startCoroutines() {
		if(runningCoroutine != null) {
			// Only a strictly higher level preempts; an equal level waits its turn.
			if(stackedCoroutines[0].Priority.Level > runningCoroutine.Priority.Level) {
				restackCurrentCoroutine();
			}
			return;
		}
		
		if(stackedCoroutines.Count == 0) return;
		
		this.StartCoroutine(coroutineProcessor());
	}
	
	protected System.Collections.IEnumerator coroutineProcessor() {
		runningCoroutine = stackedCoroutines[0];
		stackedCoroutines.Remove(runningCoroutine);
		
		sRunningCoroutine = stackedIdsWithCoroutines[runningCoroutine];
		stackedCoroutinesWithIds.Remove(sRunningCoroutine);
		stackedIdsWithCoroutines.Remove (runningCoroutine);
		
		yield return StartCoroutine(runningCoroutine.Routine);
		runningCoroutine = null;
		sRunningCoroutine = null;
		
		startCoroutines();
	}
}
