/*
 * Picks an action by a value's exact runtime type. Do walks the cases in order and runs only the
 * first whose Target equals source.GetType() or that is a Default. A subclass doesn't match a
 * base-type case, and a Default placed early shadows every later case.
 */
using System;

namespace com.nordevo.fw.unity.dal
{
	static class TypeSwitch
	{
	    public class CaseInfo
	    {
	        public bool IsDefault { get; set; }
	        public Type Target { get; set; }
	        public Action<object> Action { get; set; }
	    }
	
	
	    public static void Do(object source, params CaseInfo[] cases)
	    {
	        // A null source throws here, since GetType is called on it.
	        var type = source.GetType();
	        foreach (var entry in cases) {
	            if(entry.IsDefault || type == entry.Target) {
	                entry.Action(source);
	                break;
	            }
	        }
	    }
	
	    public static CaseInfo Case<T>(Action action) {
	        return new CaseInfo() {
	            Action = x => action(),
	            Target = typeof(T)
	        };
	    }
	
	    public static CaseInfo Case<T>(Action<T> action) {
	        return new CaseInfo() {
	            Action = x => action((T) x),
	            Target = typeof(T)
	        };
	    }
	
	    public static CaseInfo Default(Action action) {
	        return new CaseInfo() {
	            Action = x => action(),
	            IsDefault = true
	        };
	    }
	}
}
