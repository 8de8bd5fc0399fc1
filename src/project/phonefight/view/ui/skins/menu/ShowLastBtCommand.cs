/*
 * A tween command that, when executed, scales the given container to 1 over 0.3 s with
 * Back.EaseOut. Unlike the other show commands, it clears its reference in Dispose rather than in
 * Destroy.
 */
using UnityEngine;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween.easing;

namespace com.nordevo.project.phonefight.view.ui.skins.menu
{
	public class ShowLastBtCommand : TweenCommand
	{
		//--------------------------------------
		// PRIVATE VARIABLES
		//--------------------------------------
		private Container lastBt;
		
		//--------------------------------------
		// CONSTRUCTOR
		//--------------------------------------
		
		public ShowLastBtCommand(Container lastBt)
		{
            this.lastBt = lastBt;
		}
		
		public override void Execute()
		{
			Tween.Create(lastBt)
			.To(.3f,
				TweenParams.Create()
				.Scale(1)
				.Easing(Back.EaseOut));
		}
		
		public override void Dispose()
		{
			lastBt = null;
		}
	}
}
