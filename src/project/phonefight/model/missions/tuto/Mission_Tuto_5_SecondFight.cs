/*
 * Declares tutorial mission "5" with six steps and no gains. The List constructor keeps the array
 * order, so the steps stay as written, from the main speech through search, after-fight and
 * level-up to the care step.
 */
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	/// <summary>
	/// Mission "5"; all its steps carry this mission's id as the third argument.
	/// </summary>
	public class Mission_Tuto_5_SecondFight : MissionStepByStep
	{
		public Mission_Tuto_5_SecondFight () : base ()
		{
			id = "5";

			// uiMainFace is paired with three of the six steps, so the step names keep those
			// entries distinct.
			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_1_MainSpeech"	,"uiMainFace"		 ,"5"),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_2_SearchFight"	 ,"uiSearchFight"	   ,"5"),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_3_AfterFight"	 ,"uiAfterFight"  ,"5"),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_4_LevelUp"		 ,"uiMainFace"		   ,"5"),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_4_AfterLevelUp"	  ,"uiPopupGains"  ,"5" ),
				new MissionStepNotif ("Mission_Tuto_5_SecondFight_Step_6_GotoCare"		 ,"uiMainFace"	,"5"),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
}
