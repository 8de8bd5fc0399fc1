/*
 * Declares tutorial mission "2" with eight steps, each carrying "2" as its third argument, and ten
 * GainLoss entries on skin ownership targets. The List constructor copies each array in order, so
 * the steps keep the sequence written here.
 */
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.gainandloss;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_Tuto_2_FirstFight : MissionStepByStep
	{
		public Mission_Tuto_2_FirstFight () : base ()
		{
			id = "2";

			// uiMainFace is paired with four of the eight steps and uiPopupBuyDetails with two, so
			// the step name is what tells each entry apart.
			steps = new List<MissionStepNotif>(new MissionStepNotif[] {
				new MissionStepNotif ("Mission_Tuto_2_FirstFight_Step_1_MainSpeech"		 ,"uiMainFace"	 ,"2"),
				new MissionStepNotif ("Mission_Tuto_2_FirstFight_Step_1_MainSpeech_Gain" ,"uiPopupBuyDetails"	  ,"2"),
				new MissionStepNotif ("Mission_Tuto_2_FirstFight_Step_1_MainSpeech_Fight","uiMainFace", "2" ),
				new MissionStepNotif ("Mission_Tuto_2_FirstFight_Step_2_AfterFight"		 ,"uiFight"		,"2"),
				new MissionStepNotif ("Mission_Tuto_2_FirstFight_Step_3_LevelUp"		 ,"uiMainFace"	 ,"2"),
				new MissionStepNotif ("Mission_Tuto_2_FirstFight_Step_4_AfterLevelUp"	 ,"uiPopupGains","2"),
				new MissionStepNotif ("Mission_Tuto_2_FirstFight_Step_4_AfterLevelUpBis","uiPopupBuyDetails" ,"2"),
				new MissionStepNotif ("Mission_Tuto_2_FirstFight_Step_5"				 ,"uiMainFace", "2" ),
			});

			// Each of randomBg, randomHair, randomEyes, randomMouth and randomNose is listed twice
			// in a row, which gives ten entries. Every entry uses GainLossOperation.ASSIGNMENT
			// with the same false and true arguments.
			gains = new List<gainandloss.GainLoss>(new gainandloss.GainLoss[] {
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomBg"),	  	 GainLossOperation.ASSIGNMENT,	false,	true ),
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomBg"),	  	 GainLossOperation.ASSIGNMENT,	false,	true),
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomHair"),  GainLossOperation.ASSIGNMENT,	false,	true),
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomHair"),  GainLossOperation.ASSIGNMENT,	false,	true),
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomEyes"),  GainLossOperation.ASSIGNMENT,	false,	true),
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomEyes"),  GainLossOperation.ASSIGNMENT,	false,	true),
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomMouth"), GainLossOperation.ASSIGNMENT,	false,	true),
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomMouth"), GainLossOperation.ASSIGNMENT,	false,	true),
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomNose"),  GainLossOperation.ASSIGNMENT,	false,	true),
				new GainLoss (GainLossUtilities.TargetPropIds.Skin.IsOwned("randomNose"),  GainLossOperation.ASSIGNMENT,	false,	true ),
			});
		}
	}
}
