/*
 * Prepares the Facebook connect popup with the sleep background sound. prepare stacks no assets of
 * its own and returns whatever base prepare returns.
 */
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.popup;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_popupfacebookconnect : StatePreparator
	{
		public StatePreparator_popupfacebookconnect (object param) : base ("popupfacebookconnect", param)
		{
			BgSoundId = "sound_bg_sleep";
		}
		
		
		public override bool prepare ()
		{
			return base.prepare();
		}
	}
}
