/*
 * Pairs a coroutine enumerator with the Priority a Coroutiner sorts it by, defaulting to
 * Priority.MEDIUM. No Equals is overridden, so instances used as dictionary keys compare by
 * reference.
 */
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.coroutine
{
	public class RoutinePrio
	{
		public RoutinePrio (System.Collections.IEnumerator routine) : this(routine, Priority.MEDIUM)
		{
		}
		
		public RoutinePrio (System.Collections.IEnumerator routine, Priority priority) {
			this.routine = routine;
			this.priority = priority;
		}
		
		private System.Collections.IEnumerator routine;
		public Priority Priority { get { return priority; } }
		private Priority priority;
		public System.Collections.IEnumerator Routine  { get { return routine; } }
	}
}
