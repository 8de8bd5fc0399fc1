/*
 * Declares mission Mission_P_Skin with one step paired with uiSkinList, carrying the mission id as
 * its third argument, and no gains.
 */
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_P_Skin : MissionStepByStep
	{
		public Mission_P_Skin () : base ()
		{
			id = "Mission_P_Skin";

			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_P_Skin_Step_1","uiSkinList","Mission_P_Skin"),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
}
