/*
 * A tween completion command with an empty Execute, so the readiness notification goes out from
 * Dispose through the held MainFaceUI.
 */
using com.nordevo.fw.unity.notif;
using UnityEngine;
using com.nordevo.fw.unity.tween;

namespace com.nordevo.project.phonefight.view.ui.mainface
{
	public class AutoSmartFaceOpenedReadyEndCommand : TweenCommand
	{
		MainFaceUI ui;

		public AutoSmartFaceOpenedReadyEndCommand( MainFaceUI mf )
		{
			this.ui = mf;
		}

		public override void Execute()
		{
		}
										
		public override void Dispose()
		{
			ui.DispatchNotif( new Notif( "mainfaceUiReadyForSmartFace" ) );
		}
	}
}
