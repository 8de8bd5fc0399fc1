/*
 * Notification for an asynchronous action's completion, progress or error. It carries a result, a
 * progress value that defaults to 0, and an Error.
 */
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.notif
{
	public class AsyncActionNotif : Notif
	{
		public const string COMPLETE = "complete";
		public const string PROGRESS = "progress";
		public const string ERROR = "error";
		public const string ALL_COMPLETE = "all_complete";
		
		public object		Result;
		public float		Progress = 0;
		public Error		Error;

		public AsyncActionNotif(string type)
			: base(type)
		{
			
		}
		public AsyncActionNotif(string type, object result)
			: base(type)
		{
			this.Result = result;
		}
		public AsyncActionNotif(string type, float progress)
			: base(type)
		{
			this.Progress = progress;
		}
		
		public override Notif Clone()
		{
			// Clone copies all three payload fields, not only those a constructor takes.
			AsyncActionNotif n = new AsyncActionNotif(Type);
			n.Result = Result;
			n.Progress = Progress;
			n.Error = Error;
			return n;
		}
	}
}
