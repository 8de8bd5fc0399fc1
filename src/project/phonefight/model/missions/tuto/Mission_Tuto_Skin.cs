/*
 * Defines the skin tutorial mission. Its id is the string "Mission_Tuto_Skin" rather than a
 * number. Its three steps go from the main face to the skin menu and then the skin list, and its
 * gains list is empty.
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
	public class Mission_Tuto_Skin : MissionStepByStep
	{
		public Mission_Tuto_Skin() : base()
		{
			id = "Mission_Tuto_Skin";

			steps = new List<MissionStepNotif> {
				new MissionStepNotif("Mission_Tuto_Skin_Step_1_MainSpeech", "uiMainFace", "Mission_Tuto_Skin"),
				new MissionStepNotif("Mission_Tuto_Skin_Step_3_SkinMenu", "uiSkinMenu", "Mission_Tuto_Skin"),
				new MissionStepNotif("Mission_Tuto_Skin_Step_4_SkinList", "uiSkinList", "Mission_Tuto_Skin"),
				};

			gains = new List<GainLoss> {
				};
		}
	}
}
