/*
 * Declares tutorial mission "1" with one step, Mission_Tuto_1_Awakening_Step_1_WakeUp, which is
 * paired with uiAwakening and carries "1" as its third argument; it grants no gains.
 */
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_Tuto_1_Awakening : MissionStepByStep
	{
		public Mission_Tuto_1_Awakening () : base ()
		{
			id = "1";

			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
			new MissionStepNotif ("Mission_Tuto_1_Awakening_Step_1_WakeUp","uiAwakening","1"),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
}
