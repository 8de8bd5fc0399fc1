/*
 * A tween completion command that calls Show on one SkinMenuBt. SkinMenu.Show attaches it through
 * OnComplete so each button's icon pops in after its own delay, and Destroy drops the button
 * reference.
 */
using UnityEngine;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween.easing;

namespace com.nordevo.project.phonefight.view.ui.skins.menu
{
	public class ShowBtCommand : TweenCommand
	{
		//--------------------------------------
		// PRIVATE VARIABLES
		//--------------------------------------
		private SkinMenuBt bt;
		
		//--------------------------------------
		// CONSTRUCTOR
		//--------------------------------------
		
		public ShowBtCommand(SkinMenuBt bt)
		{
			this.bt = bt;
		}
		
		public override void Execute()
		{
			bt.Show();
		}
		
		public override void Destroy()
		{
			bt = null;
		}
	}
}
