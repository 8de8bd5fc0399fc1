	
	
/*
 * Command that runs the base Execute step, then hands its notification to the missions manager's
 * CheckMissionsProgress and returns that call's result as its own success flag.
 */
using com.nordevo.fw.unity.notif;

	
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;
	
	
	
namespace com.nordevo.project.phonefight.controller.command
{
	public class CmdCheckMissionsProgress : Command
	{
		#region contructor

		public CmdCheckMissionsProgress () 
		{}
		#endregion constructor

		#region protected/internal methods
		public override bool Execute (Notif n)
		{
			base.Execute (n);
			
            return MainScene.Scene.MissionsManager.CheckMissionsProgress(n);
		}
		#endregion protected/internal methods
	}
}
