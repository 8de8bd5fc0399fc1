/*
 * Shows the skill-points popup and, while the "Mission_P_SkillPoints" parallel mission is not yet
 * achieved, starts it so a tutorial face appears over the popup. Mission steps come in through
 * SetMissionStep, which stores the step notification; the tutorial's OK button later sends that
 * same notification back out to finish the step. On "close_popup" this class replaces PopupUI's
 * return logic: an explicit AfterCloseStateId wins, then a previous state of "care" or
 * "searchfight", and otherwise a state derived from the UIs still open.
 */
namespace com.nordevo.project.phonefight.view.ui.popup
{

	using com.nordevo.fw.unity.@file;
	using com.nordevo.project.phonefight.model.missions;
	using com.nordevo.project.phonefight.model.user;
	using com.nordevo.project.phonefight.notif;
	using com.nordevo.project.phonefight.utils;
	using com.nordevo.project.phonefight.view.display;
	using System.Collections.Generic;

	public class PopupSkillPointsUI : PopupUI, com.nordevo.fw.unity.notif.INotifDispatcher, IStepByStepMissionAware {

		public PopupSkillPointsUI() : base() {
			Name = "PopupSkillPointsUI";
		}

		/// <summary>
		/// Builds a PopupSkillPoints instead of calling the base setup, so PopupUI's Popup built
		/// from popupParam is not created here; isInit is set directly.
		/// </summary>
		public override void InitializeUI() {
			popup = new PopupSkillPoints();
			popup.Open(); 	
			AddChild(popup);
			isInit = true;

			// The mission is started only while it is unachieved, so reopening the popup after it
			// is done shows no tutorial.
			if(MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_SkillPoints") == false) {
				MainScene.Scene.MissionsManager.StartNewParallelMission("Mission_P_SkillPoints");
			}
		}

		protected override void onPopupClose(com.nordevo.fw.unity.notif.Notif n) {
			closePopupSkillPoints();
		}

		private void closePopupSkillPoints() {
			popup.Close();

			if(popupParam != null) {
				// Null and empty both count as unset; an unset id falls past the previous-state
				// checks and reaches getBackgroundState.
				if(popupParam.AfterCloseStateId != string.Empty && popupParam.AfterCloseStateId != null) {
					DispatchNotif(
						new SetStateNotif("NTF_CMD_SET_STATE", popupParam.AfterCloseStateId)
					);
					return;
				}
			} else {
				// The previous-state checks run only when popupParam is null, which after
				// PopupUI.SetParams can only mean SetParams was never called.
				if(MainScene.Scene.StatesManager.PrevState == "care") {
					DispatchNotif(
						new SetStateNotif("NTF_CMD_SET_STATE", "care")
					);
					return;
				} else if(MainScene.Scene.StatesManager.PrevState == "searchfight") {
					DispatchNotif(
						new SetStateNotif("NTF_CMD_SET_STATE", "searchfight")
					);
					return;
				}
				
			}

			// Reached when no earlier branch returned, for example when popupParam exists but has
			// no AfterCloseStateId.
			DispatchNotif(
				new SetStateNotif("NTF_CMD_SET_STATE", getBackgroundState())
			);

		}

		/// <summary>
		/// Checks open UIs in a fixed priority order and returns the first match, so with both
		/// "uiCare" and "uiShop" open it returns "care"; with none of them open it returns "main".
		/// </summary>
		private string getBackgroundState() {
			List<string> openedUIsNames = MainScene.Scene.StatesManager.GetOpenedUIsNames();
			if(openedUIsNames.Contains("uiActionCareList")) {
				return "actioncarelist";
			} else if (openedUIsNames.Contains("uiCare")) {
				return "care";
			} else if (openedUIsNames.Contains("uiAfterFight")) {
				return "afterfight";
			} else if (openedUIsNames.Contains("uiSearchFight")) {
				return "searchfight";
			} else if (openedUIsNames.Contains("uiShop")) {
				return "shop";
			} 

			return "main";
		}

		public override void Destroy() {
			base.Destroy ();
		}

		public override void Close() {

			// Clears any tutorial overlay before closing, so a tutorial face added by pm_1 does
			// not stay on screen after the popup is gone.
			MainScene.Scene.DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );

			base.Close ();
		}

		// --------------------------------------------
		// IStepByStepMissionAware
		// --------------------------------------------
		public string UniqueName {
			// Fixed name reported through IStepByStepMissionAware and used as the prefix of the
			// log line in SetMissionStep.
			get {
				return "uiPopupSkillPoints";
			}
		}

		public void InitWithMissionsHistory(List<string> successSbsMissionsIds) {

		}

		public void SetMissionStep(MissionStepNotif ntf) {

			// Stored before the switch because onParallelMissionEnd re-dispatches this exact
			// notification; steps of other missions are stored but trigger nothing.
			currentMissionStepNotif = ntf;
			DebugUtils.Channel("missionAlsarex").LogError(this.UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);

			switch(currentMissionStepNotif.MissionId) {
				case "Mission_P_SkillPoints": 
					ProcessParallelMission();
					break;
			}
		}

		// --------------------------------------------
		// PARALLEL MISSION
		// --------------------------------------------
		private void ProcessParallelMission() {
			MainScene.Scene.SendAnalyticsParallelTuto("SkillsStart");
			pm_1();
		}

		private void pm_1() {

			// Covers the screen first, then adds the face on top of the cover.
			MainScene.Scene.DispatchNotif( new TutoNotif("NTF_CMD_TUTO_COVER") );

			var tpm1 = new com.nordevo.project.phonefight.view.ui.tuto.TutoSmartFaceParam();
			tpm1.TutoComponentID = "smartface1";
			tpm1.SmartFaceParam = new com.nordevo.project.phonefight.view.ui.smartface.SmartFaceParam();
			tpm1.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_SKILLPOINTS_1_MESSAGE");
			tpm1.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo", "shared");
			tpm1.SmartFaceParam.Enunciator = "none";
			// Not closable, so the only way out is the OK button, which runs onParallelMissionEnd.
			tpm1.SmartFaceParam.IsClosable = false;
			tpm1.SmartFaceParam.OkTouchAction = onParallelMissionEnd;
			tpm1.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording","TUTO_PM_SKILLPOINTS_1_BUTTON");
			// Position is given in design units and scaled by MobiDisplay.Get.
			tpm1.PosX = MobiDisplay.Get(70);
			tpm1.PosY = MobiDisplay.Get(620);
			MainScene.Scene.DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD", tpm1) );

		}

		/// <summary>
		/// Order matters: analytics end event, tutorial cleared, then the stored step notification
		/// is dispatched again so the mission can advance.
		/// </summary>
		private void onParallelMissionEnd() {
			MainScene.Scene.SendAnalyticsParallelTuto("SkillsEnd");
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );
			DispatchNotif( currentMissionStepNotif);
		}

	}

}
