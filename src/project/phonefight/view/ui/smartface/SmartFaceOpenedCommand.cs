/*
 * When executed, calls __________SetOpened on the SmartFace given to the constructor. Dispose has
 * nothing to release.
 */
using com.nordevo.fw.unity.tween;


namespace com.nordevo.project.phonefight.view.ui.smartface
{
	public class SmartFaceOpenedCommand : TweenCommand
	{
		
		private SmartFace ui;
		
		
		public SmartFaceOpenedCommand(SmartFace monUI) 
		{
			ui = monUI;
		}
		
		
		public override void Execute ()
		{
			ui.__________SetOpened();
		}
		
		public override void Dispose ()
		{
		}
		
	}
}
