using System;
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.dress;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.caringmodel;
using com.nordevo.project.phonefight.model.user.carinventory;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.ui;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.ui.money.cash;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.@event;
using com.nordevo.fw.monitoring.model.navstathelper;
using com.nordevo.fw.unity.network;
using com.nordevo.fw.unity.utils.stringhelper;
using com.nordevo.fw.unity.music;
using com.nordevo.fw.unity.myrandom.model;
using com.nordevo.fw.unity.myrandom.controller;
using com.nordevo.fw.unity.myrandom.data;
using com.nordevo.fw.unity.myrandom;

using Random = com.nordevo.fw.unity.myrandom.model.Random;

namespace com.nordevo.project.phonefight.model.missions.tuto
{
	/// <summary>
	/// Tutorial mission "7": a single speech on the main face, with no reward.
	/// </summary>
	public class Mission_Tuto_7_Missions : MissionStepByStep
	{
		public Mission_Tuto_7_Missions() : base()
		{
			id = "7";

			// The third argument repeats the mission id "7" and must stay in step with the id
			// field.
			steps = new List<MissionStepNotif> {
				new MissionStepNotif("Mission_Tuto_7_Missions_Step_1_MainSpeech", "uiMainFace", "7"),
			};

			// An empty list, so finishing this mission grants nothing.
			gains = new List<GainLoss> {
				};
		}
	}
}
