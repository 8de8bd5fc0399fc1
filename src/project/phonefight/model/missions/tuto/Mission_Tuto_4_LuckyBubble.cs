/*
 * Declares tutorial mission "4" with an empty gains list and three steps: one paired with
 * uiMainFace, then two with uiLuckyBubble. Each step carries "4" as its third argument.
 */
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_Tuto_4_LuckyBubble : MissionStepByStep
	{
		public Mission_Tuto_4_LuckyBubble () : base ()
		{
			id = "4";

			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_Tuto_4_LuckyBubble_Step_1_GotoLuckyBubble","uiMainFace"  ,"4" ),
				new MissionStepNotif ("Mission_Tuto_4_LuckyBubble_Step_2_Play"	   ,"uiLuckyBubble"	   ,"4" ),
				new MissionStepNotif ("Mission_Tuto_4_LuckyBubble_Step_3_Collect"	   ,"uiLuckyBubble"	   ,"4" ),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
}
