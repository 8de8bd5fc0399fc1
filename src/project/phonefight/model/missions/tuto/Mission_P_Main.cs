/*
 * Declares mission Mission_P_Main with one step paired with uiMainFace, carrying the mission id as
 * its third argument, and no gains.
 */
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_P_Main : MissionStepByStep
	{
		public Mission_P_Main () : base ()
		{
			id = "Mission_P_Main";

			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_P_Main_Step_1","uiMainFace","Mission_P_Main"),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
}
