/*
 * When executed, calls NextMessageButtonAnim on the SmartFace given to the constructor. Dispose
 * has nothing to release.
 */
using com.nordevo.fw.unity.tween;

namespace com.nordevo.project.phonefight.view.ui.smartface
{
	public class SmartFaceNextMessageButtonAnimEnd : TweenCommand
	{
		private SmartFace sf ;

		public SmartFaceNextMessageButtonAnimEnd ( SmartFace sf ) 
		{
			this.sf = sf ;
		}
		
		
		public override void Execute () 
		{
			sf.NextMessageButtonAnim ( ) ;
		}
		
		public override void Dispose () 
		{
		}
	}
}
