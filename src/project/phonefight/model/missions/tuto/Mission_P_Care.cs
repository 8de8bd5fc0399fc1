/*
 * Declares mission Mission_P_S4_Care, whose id differs from the class name. It has one step paired
 * with uiActionCareList that repeats that id, and no gains.
 */
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_P_Care : MissionStepByStep
	{
		public Mission_P_Care () : base ()
		{
			id = "Mission_P_S4_Care";

			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_P_S4_Care_Step_1", "uiActionCareList","Mission_P_S4_Care"),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
}
