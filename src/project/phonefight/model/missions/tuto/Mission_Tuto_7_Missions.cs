/*
 * Defines the seventh tutorial mission with id "7". It has a single step on the main face screen
 * and an empty gains list.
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
	public class Mission_Tuto_7_Missions : MissionStepByStep
	{
		public Mission_Tuto_7_Missions() : base()
		{
			id = "7";

			steps = new List<MissionStepNotif> {
				new MissionStepNotif("Mission_Tuto_7_Missions_Step_1_MainSpeech", "uiMainFace", "7"),
			};

			gains = new List<GainLoss> {
				};
		}
	}
}
