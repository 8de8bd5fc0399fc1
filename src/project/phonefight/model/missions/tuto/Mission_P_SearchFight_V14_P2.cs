/*
 * Declares mission Mission_P_SearchFight_V14_P2 with one step paired with uiSearchFight and an
 * empty gains list. The step's third argument repeats the mission id.
 */
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_P_SearchFight_V14_P2 : MissionStepByStep
	{
		public Mission_P_SearchFight_V14_P2 () : base ()
		{
			id = "Mission_P_SearchFight_V14_P2";

			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_P_SearchFight_V14_P2_Step_1","uiSearchFight" ,"Mission_P_SearchFight_V14_P2"),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
}
