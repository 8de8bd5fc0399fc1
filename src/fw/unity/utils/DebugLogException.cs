/*
 * An exception whose StackTrace drops everything up to 17 characters past the first
 * "DebugUtils.cs:" in the base trace.
 */
using System;

namespace com.nordevo.fw.unity.utils
{
	public class DebugLogException:Exception 
	{
		public DebugLogException()
		{}
		
		public DebugLogException(string message):base(message)
		{}
		
		public override string StackTrace
		{ 
		  get
		  {
			 string trace = base.StackTrace;
			 return trace.Remove(0, trace.IndexOf("DebugUtils.cs:")+17);
		  }			
		}		
	}
}
