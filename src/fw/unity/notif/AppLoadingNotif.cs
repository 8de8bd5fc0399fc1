/*
 * Notification for the start, progress and end of app loading, where Progress holds the amount
 * loaded and Clone copies the type and progress.
 */
namespace com.nordevo.fw.unity.notif
{
	public class AppLoadingNotif : Notif
	{
		public const string END = "onAppLoadingEndNTF";
		public const string PROGRESS = "onAppLoadingProgressNTF";
		public const string START = "onAppLoadingStartNTF";
		
		
		
		public float Progress;
		
		
		public AppLoadingNotif(string type)
			: base(type)
		{
			
		}
		
		public AppLoadingNotif(string type, float progress)
			: base(type)
		{
			this.Progress = progress;
			
		}
		
		
		
		public override Notif Clone()
		{
			return new AppLoadingNotif(Type, Progress);
			
		}
	}
}
