/*
 * An empty UI subclass with only a no-argument constructor.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.play

{
	public class PlayMenu : UI
	{
		public PlayMenu()
		{
		}
	}
}
