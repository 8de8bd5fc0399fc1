/*
 * A tween command that calls Show on a SkinMenu when executed, which starts that menu's staggered
 * button animation. Destroy only drops the menu reference, and the menu itself stays untouched.
 */
using UnityEngine;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween.easing;

namespace com.nordevo.project.phonefight.view.ui.skins.menu
{
	public class ShowMenuCommand : TweenCommand
	{
		//--------------------------------------
		// PRIVATE VARIABLES
		//--------------------------------------
		private SkinMenu menu;

		//--------------------------------------
		// CONSTRUCTOR
		//--------------------------------------

		public ShowMenuCommand(SkinMenu menu)
		{
            this.menu = menu;
		}

		public override void Execute()
		{
			menu.Show();
		}

		public override void Destroy()
		{
            menu = null;
		}
	}
}
