/*
 * Declares tutorial mission "3" with no gains and three steps, paired in order with uiMainFace,
 * uiSearchFight and uiListObjects. Each step carries "3" as its third argument.
 */
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;


namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_Tuto_3_Equipment : MissionStepByStep
	{
		public Mission_Tuto_3_Equipment () : base ()
		{
			id = "3";

			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_Tuto_3_Equipment_Step_1_GotoEquipment","uiMainFace","3" ),
				new MissionStepNotif ("Mission_Tuto_3_Equipment_Step_1_A_SearchFight","uiSearchFight" ,"3"),
				new MissionStepNotif ("Mission_Tuto_3_Equipment_Step_2_Speech","uiListObjects" ,"3"),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
}
