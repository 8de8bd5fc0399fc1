/*
 * Declares mission Mission_P_SkillPoints with one step paired with uiPopupSkillPoints and no
 * gains. The step's third argument repeats the mission id.
 */
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_P_SkillPoints : MissionStepByStep
	{
		public Mission_P_SkillPoints () : base ()
		{
			id = "Mission_P_SkillPoints";

			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_P_SkillPoints_Step_1","uiPopupSkillPoints","Mission_P_SkillPoints"),
			});

			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] { });
		}
	}
	
}
