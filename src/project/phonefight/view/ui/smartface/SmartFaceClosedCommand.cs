/*
 * When executed, calls __________SetClosed on the SmartFace given to the constructor. Dispose has
 * nothing to release.
 */
using com.nordevo.fw.unity.tween;


namespace com.nordevo.project.phonefight.view.ui.smartface
{
	public class SmartFaceClosedCommand : TweenCommand
	{


		private SmartFace ui;

		
		public SmartFaceClosedCommand(SmartFace monUI) 
		{
			ui = monUI;
		}


		public override void Execute ()
		{
			ui.__________SetClosed();
		}

		public override void Dispose ()
		{
		}
		
	}
}
