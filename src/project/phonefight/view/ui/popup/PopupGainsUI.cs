/*
 * Hosts a PopupGains popup built from a PopupGainsParam and decides what happens when it closes.
 * After a fight it hands over to the after-fight state; after a level-up it sends an
 * end-of-level-up command. It also reacts to tutorial missions "2" and "5", passing the step notif
 * back on either when the popup closes or at once.
 */
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.enums;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.utils;
namespace com.nordevo.project.phonefight.view.ui.popup{
	public class PopupGainsUI : PopupUI, INotifDispatcher, IStepByStepMissionAware {
		
		#region IStepByStepMissionAware
		
		public string UniqueName {
			get {
				return "uiPopupGains";
			}
		}
		
		public void SetMissionStep(MissionStepNotif ntf)
		{
			currentMissionStepNotif = ntf;
			DebugUtils.Channel("missionSam").LogError(UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId) ;
			// Only missions "2" and "5" are handled; for any other mission id the notif is stored
			// and nothing else happens.
			switch(currentMissionStepNotif.MissionId){
				case "2":
					Process_Mission_Tuto_2_FirstFight();
					break;
				case "5":
					Process_Mission_Tuto_5_SecondFight();
					break;
			}
		}
		
		private void Process_Mission_Tuto_2_FirstFight()
		{
			if(currentMissionStepNotif.StepId == "Mission_Tuto_2_FirstFight_Step_4_AfterLevelUp")
			{
				// For mission 2 the step notif is re-sent only once this popup has closed, whereas
				// mission 5 re-sends it immediately.
				AddNotifListener("close_popup", onPopupClose_Mission_Tuto_2_FirstFight);
			}
		}
		
		private void onPopupClose_Mission_Tuto_2_FirstFight(Notif n)
		{
			RemoveNotifListener("close_popup",onPopupClose_Mission_Tuto_2_FirstFight);
			// The step id is checked again because a later SetMissionStep call may have replaced
			// currentMissionStepNotif before the close.
			if(currentMissionStepNotif.StepId == "Mission_Tuto_2_FirstFight_Step_4_AfterLevelUp")
			{
				DispatchNotif(currentMissionStepNotif);
			}
		}
		
		private void Process_Mission_Tuto_5_SecondFight()
		{
			if(currentMissionStepNotif.StepId == "Mission_Tuto_5_SecondFight_Step_4_AfterLevelUp")
			{
				DispatchNotif(currentMissionStepNotif);
			}
		}
		
		public void InitWithMissionsHistory(List<string> successSbsMissionsIds)
		{
			succededMissionsIds = successSbsMissionsIds;
			DebugUtils.Channel("missionSam").LogError(UniqueName + " > InitWithMissionsHistory ");
		}
		
		
		
		#endregion
		
		protected PopupGainsParam uiParam;
		
		public PopupGainsUI()
		{
			Name = "PopupGainsUI";
		}
		
		public override void SetParams (object param)
		{
			// A string is parsed as JSON and a PopupGainsParam is used as is. Anything else keeps
			// any earlier param, or falls back to an empty default.
			if(param is string)
			{
				uiParam = new PopupGainsParam((string)param);
			}
			if(param is PopupGainsParam)
			{
				uiParam = (PopupGainsParam)param;
			}			
			if(uiParam == null)
			{
				uiParam = new PopupGainsParam();
			}
		}
		
		public override void InitializeUI ()
		{
			if(uiParam == null) {
				debug("uiParam NULL");
				// InitializeUI can run without SetParams; this call gives it the default param.
				SetParams(null);
			}
			popup = new PopupGains(uiParam);
			popup.Open ();
			AddChild(popup);
			isInit = true;
		}
		
		public override void Destroy ()
		{
			// Removes the tutorial close listener in case the popup never closed after it was
			// added.
			RemoveNotifListener("close_popup", onPopupClose_Mission_Tuto_2_FirstFight);
			base.Destroy ();
		}
		
		protected override void onPopupClose (Notif n)
		{
			if(uiParam != null)
			{
				if(uiParam.PopupType == PopupGainsParam.PopupGainsType.FIGHT)
				{
					// After a fight the base close handling is skipped. The popup is destroyed
					// here, a leaderboard score of -1 is sent, and the after-fight state is
					// requested with the param's AfterFightParam.
					destroyPopup();
					DispatchNotif(new IntNotif("NTF_CMD_GOOGLE_SET_LEADERBOARD_SCORE",true,-1));
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE","afterfight", uiParam.AfterFightParam));
					return;
				}else if(uiParam.PopupType == PopupGainsParam.PopupGainsType.LEVELUP)
				{
					// A level-up close sends its command and then still runs the base close
					// handling.
					DispatchNotif(new Notif("NTF_CMD_GOOGLE_ON_END_LEVEL_UP",true));
				}
			}
			base.onPopupClose(n);
		}
	}
}
