/*
 * Defines the sixth tutorial mission as a step-by-step mission. The constructor fills fields
 * inherited from MissionStepByStep: the id, an ordered list of eight notification steps and a list
 * of skin rewards. Each step pairs a text key with a UI screen id and the mission id.
 */
using System;
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.model;


namespace com.nordevo.project.phonefight.model.missions.tuto
{
	public class Mission_Tuto_6_Care : MissionStepByStep
	{
		public Mission_Tuto_6_Care() : base()
		{
			// Matches the last argument of every step below.
			id = "6";

			// Listed order: main face, care screen, four entries on the action care list, back to
			// the care screen, then main face again.
			steps = new List<MissionStepNotif> {
				new MissionStepNotif("Mission_Tuto_6_Care_Step_1_MainSpeech", "uiMainFace", "6"),
				new MissionStepNotif("Mission_Tuto_6_Care_Step_2_Care", "uiCare", "6"),
				new MissionStepNotif("Mission_Tuto_6_Care_Step_3_ActionCareList_Feeding", "uiActionCareList", "6"),
				new MissionStepNotif("Mission_Tuto_6_Care_Step_4_ActionCareList_Affection", "uiActionCareList", "6"),
				new MissionStepNotif("Mission_Tuto_6_Care_Step_5_ActionCareList_Fun", "uiActionCareList", "6"),
				new MissionStepNotif("Mission_Tuto_6_Care_Step_6_ActionCareList_End", "uiActionCareList", "6"),
				new MissionStepNotif("Mission_Tuto_6_Care_Step_7_Care_End", "uiCare", "6"),
				new MissionStepNotif("Mission_Tuto_6_Care_Step_8_SkinGift", "uiMainFace", "6"),
			};

			// Ten GainLoss entries over five skin categories, each assigning an IsOwned target.
			// randomBg appears three times, randomEyes, randomMouth and randomNose twice each, and
			// randomHair once.
			gains = new List<GainLoss> {
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomBg"), GainLossOperation.ASSIGNMENT, false, true),
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomBg"), GainLossOperation.ASSIGNMENT, false, true),
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomBg"), GainLossOperation.ASSIGNMENT, false, true),
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomHair"), GainLossOperation.ASSIGNMENT, false, true),
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomEyes"), GainLossOperation.ASSIGNMENT, false, true),
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomEyes"), GainLossOperation.ASSIGNMENT, false, true),
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomMouth"), GainLossOperation.ASSIGNMENT, false, true),
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomMouth"), GainLossOperation.ASSIGNMENT, false, true),
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomNose"), GainLossOperation.ASSIGNMENT, false, true),
				new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned("randomNose"), GainLossOperation.ASSIGNMENT, false, true)
				};
		}
	}
}
