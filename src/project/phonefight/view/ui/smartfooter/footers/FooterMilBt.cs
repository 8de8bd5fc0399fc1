/*
 * Container holding one MobiBt built from the "smartfooter_bt" asset, so FooterMil can position
 * and tween the button as a single display object.
 */
using UnityEngine;


using com.nordevo.project.phonefight.view.components;

using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;


namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterMilBt : Container
	{
		public MobiBt bt;

		public FooterMilBt () : base()
		{
			bt = new MobiBt ("smartfooter_bt", true);
			AddChild (bt);
		}

		private void onActivate (Notif n)
		{
		}
	}
}
