using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	/// <summary>
	/// Mission "5"; its last two steps carry "2" as the third argument rather than this mission's
	/// id.
	/// </summary>
	public class Mission_Tuto_5_SecondFight : MissionStepByStep
	{
		public Mission_Tuto_5_SecondFight () : base ()
		{
			id = "5";

			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_1_MainSpeech"	,"uiMainFace"		 ,"5"),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_2_SearchFight"	 ,"uiSearchFight"	   ,"5"),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_3_AfterFight"	 ,"uiAfterFight"  ,"5"),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_4_LevelUp"		 ,"uiMainFace"		   ,"5"),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_4_AfterLevelUp"	  ,"uiPopupGains"  ,"2" ),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_6_GotoCare"		 ,"uiMainFace"	,"2"),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
}
