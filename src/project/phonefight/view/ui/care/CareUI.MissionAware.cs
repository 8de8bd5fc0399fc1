/*
 * Runs the care screen's part in step-by-step missions by sending tutorial commands (clear, cover,
 * add, remove, lock) as notifications. SetMissionStep stores the step notif and, for mission "6",
 * locks most modules and the top bar, then shows a bubble with focus highlights for step 2 or step
 * 7. Each bubble's OK tap runs the next stage: step 2 shows a finger hint and waits for a state
 * change, while step 7 re-dispatches the stored notif and switches to the "main" state. A second
 * chain, pm_1 to pm_3, shows three bubbles in turn. Every stage reads the stored notif, so
 * SetMissionStep must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using com.nordevo.fw.unity;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.care
{
    public partial class CareUI
    {
        /// <summary>
        /// Fixed identifier, used as the prefix of this file's mission debug logs.
        /// </summary>
        public string UniqueName
        {
            get { return "uiCare"; }
        }

        public void SetMissionStep(MissionStepNotif ntf)
        {
            // Stored before the switch because later stages, including tap callbacks and notif
            // handlers, read or re-dispatch this same notif.
            currentMissionStepNotif = ntf;

            DebugUtils.Channel("missionJordan").LogError(UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);

            // Only mission id "6" has care-screen behavior; for any other id the notif is kept but
            // nothing else happens.
            switch (currentMissionStepNotif.MissionId)
            {
                case "6":
                    Process_Mission_Tuto_6_Care();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Re-dispatches the stored step notif and asks for a top-bar update before starting the
        /// three-bubble chain at pm_1.
        /// </summary>
        void ProcessParallelMission()
        {
            DispatchNotif(currentMissionStepNotif);

            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE_TOPBAR"));

            pm_1();
        }

        /// <summary>
        /// First bubble of the chain; clear then cover, so components from an earlier stage are
        /// gone before the new one is added. Its OK tap calls pm_2.
        /// </summary>
        void pm_1()
        {
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
            TutoSmartFaceParam param = new TutoSmartFaceParam();
            param.SmartFaceParam = new SmartFaceParam();
            param.TutoComponentID = "smartface1";
            // Message list and button label come from the "txt_tuto_wording" table by key, so
            // wording changes need no code change.
            param.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_CARE_1_MESSAGE");
            param.SmartFaceParam.ImgLocalSpriteAssetID = new fw.unity.file.SpriteAssetID("shared_pnj_lea", "shared");
            param.SmartFaceParam.Enunciator = "none";
            param.SmartFaceParam.OkTouchAction = pm_2;
            param.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_CARE_1_BUTTON");
            // Not closable, so the OK button is the only way to move on to the next stage.
            param.SmartFaceParam.IsClosable = false;
            // Like every coordinate in this file, the position is passed through MobiDisplay.Get
            // rather than used raw.
            param.PosX = MobiDisplay.Get(10);
            param.PosY = MobiDisplay.Get(120);
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", param));

        }
        /// <summary>
        /// Second bubble; its OK tap calls pm_3, and it adds three focus highlights as well.
        /// </summary>
        void pm_2()
        {
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
            TutoSmartFaceParam param = new TutoSmartFaceParam();
            param.SmartFaceParam = new SmartFaceParam();
            param.TutoComponentID = "smartface2";
            param.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_CARE_2_MESSAGE");
            param.SmartFaceParam.ImgLocalSpriteAssetID = new fw.unity.file.SpriteAssetID("shared_pnj_lea", "shared");
            param.SmartFaceParam.Enunciator = "none";
            param.SmartFaceParam.OkTouchAction = pm_3;
            param.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_CARE_2_BUTTON");
            param.SmartFaceParam.IsClosable = false;
            param.PosX = MobiDisplay.Get(10);
            param.PosY = MobiDisplay.Get(120);
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", param));

            // The three highlights share x 550 and step up in y (640, 560, 472); each has its own
            // id so it can be removed on its own.
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(550), MobiDisplay.Get(640), "focus1")));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(550), MobiDisplay.Get(560), "focus2")));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(550), MobiDisplay.Get(472), "focus3")));

        }
        /// <summary>
        /// Third bubble, with two highlights; its OK tap ends the chain through
        /// onParallelMissionEnd.
        /// </summary>
        void pm_3()
        {
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));

            TutoSmartFaceParam param = new TutoSmartFaceParam();
            param.SmartFaceParam = new SmartFaceParam();
            param.TutoComponentID = "smartface3";
            param.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_CARE_3_MESSAGE");
            param.SmartFaceParam.ImgLocalSpriteAssetID = new fw.unity.file.SpriteAssetID("shared_pnj_lea", "shared");
            param.SmartFaceParam.Enunciator = "none";
            param.SmartFaceParam.OkTouchAction = onParallelMissionEnd;
            param.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_CARE_3_BUTTON");
            param.SmartFaceParam.IsClosable = false;
            param.PosX = MobiDisplay.Get(10);
            param.PosY = MobiDisplay.Get(120);
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", param));

            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(28), MobiDisplay.Get(920), "focus4")));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(190), MobiDisplay.Get(646), "focus5")));

        }

        /// <summary>
        /// The last tap of the chain only sends a clear command.
        /// </summary>
        void onParallelMissionEnd()
        {
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
        }

        /// <summary>
        /// Locks the name, status and leaderboard modules and all three need containers, so a step
        /// only opens what it unlocks itself.
        /// </summary>
        void Process_Mission_Tuto_6_Care()
        {

            nameModul.Lock();
            statusModul.Lock();
            leaderBoardModul.Lock();
            // needsModul is only built in the "care_mode_care" view mode, so this path expects
            // that mode.
            needsModul.healthContainer.Lock();
            needsModul.affectionContainer.Lock();
            needsModul.funContainer.Lock();
          

            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_LOCK_TOPBAR"));

            // Registered on each call; the handler removes itself, and Destroy removes it too.
            AddNotifListener("onEndUiClose", onMission_Tuto_6_Care_UiClose);

            // Two separate checks; a step id that matches neither only gets the locks and the
            // listener.
            if (currentMissionStepNotif.StepId == "Mission_Tuto_6_Care_Step_2_Care")
            {
                onMission_Tuto_6_Care_Step_2_Care();
            }
            if (currentMissionStepNotif.StepId == "Mission_Tuto_6_Care_Step_7_Care_End")
            {
                onMission_Tuto_6_Care_Step_7_Care_End();
            }
        }

        /// <summary>
        /// Unregisters itself, so it runs once per registration.
        /// </summary>
        void onMission_Tuto_6_Care_UiClose(Notif n)
        {
            RemoveNotifListener("onEndUiClose", onMission_Tuto_6_Care_UiClose);
        }


        /// <summary>
        /// Step 7 covers the screen and shows a bubble at (120, 120), with two highlights at the
        /// same places step 2 uses.
        /// </summary>
        void onMission_Tuto_6_Care_Step_7_Care_End()
        {

            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
            TutoSmartFaceParam param = new TutoSmartFaceParam();
            param.SmartFaceParam = new SmartFaceParam();
            param.TutoComponentID = "smartface1";
            param.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_7_Care_Smartface_Message");
            param.SmartFaceParam.ImgLocalSpriteAssetID = new fw.unity.file.SpriteAssetID("shared_pnj_lea", "shared");
            param.SmartFaceParam.Enunciator = "none";
            param.SmartFaceParam.OkTouchAction = onMission_Tuto_6_Care_Step_7_Care_End_SmartFace_1_Action;
            param.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_7_Care_Smartface_Button");
            param.SmartFaceParam.IsClosable = false;
            param.PosX = MobiDisplay.Get(120);
            param.PosY = MobiDisplay.Get(120);
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", param));

            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(28), MobiDisplay.Get(920), "focus1")));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(188), MobiDisplay.Get(652), "focus2")));


        }

        /// <summary>
        /// Re-dispatches the stored step notif, then uncovers, clears, unlocks the top bar through
        /// the scene's dispatcher and asks for the "main" state.
        /// </summary>
        void onMission_Tuto_6_Care_Step_7_Care_End_SmartFace_1_Action()
        {
            DispatchNotif(currentMissionStepNotif);
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNCOVER"));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
            MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNLOCK_TOPBAR"));
            DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
        }

        /// <summary>
        /// Handles "navigation_bar_back" from nameModul: unregisters itself, clears, unlocks the
        /// top bar through the scene and re-dispatches the stored step notif.
        /// </summary>
        void onMission_Tuto_6_Care_Step_7_Care_End_GotoMain(Notif n)
        {
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
            nameModul.RemoveNotifListener("navigation_bar_back", onMission_Tuto_6_Care_Step_7_Care_End_GotoMain);
            MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNLOCK_TOPBAR"));
            DispatchNotif(currentMissionStepNotif);
        }

        /// <summary>
        /// Step 2 unlocks only the health container; affection and fun stay locked from
        /// Process_Mission_Tuto_6_Care.
        /// </summary>
        void onMission_Tuto_6_Care_Step_2_Care()
        {
            needsModul.healthContainer.Lock(false);
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
            TutoSmartFaceParam param = new TutoSmartFaceParam();
            param.SmartFaceParam = new SmartFaceParam();
            param.TutoComponentID = "smartface1";
            param.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_2_Care_Smartface_Message");
            param.SmartFaceParam.ImgLocalSpriteAssetID = new fw.unity.file.SpriteAssetID("shared_pnj_lea", "shared");
            param.SmartFaceParam.Enunciator = "none";
            param.SmartFaceParam.OkTouchAction = onMission_Tuto_6_Care_Step_2_Care_SmartFace_1_Action;
            param.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_2_Care_Smartface_Button");
            param.SmartFaceParam.IsClosable = false;
            param.PosX = MobiDisplay.Get(120);
            param.PosY = MobiDisplay.Get(140);
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", param));

            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(28), MobiDisplay.Get(920), "focus1")));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(188), MobiDisplay.Get(652), "focus2")));
        }

        /// <summary>
        /// Removes the two highlights by sending the same coordinates and ids that step 2 used to
        /// add them.
        /// </summary>
        void onMission_Tuto_6_Care_Step_2_Care_SmartFace_1_Action()
        {
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNCOVER"));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", new TutoFocusParam(MobiDisplay.Get(28), MobiDisplay.Get(920), "focus1")));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", new TutoFocusParam(MobiDisplay.Get(188), MobiDisplay.Get(652), "focus2")));

            // "finger1" is placed centered horizontally and MobiDisplay.Get(100) past
            // MainScene.HEIGHT, then updated under the same id to move right.
            TutoFingerParam fingerp = new TutoFingerParam();
            fingerp.TutoComponentID = "finger1";
            fingerp.PosX = MainScene.WIDTH / 2;
            fingerp.PosY = MainScene.HEIGHT + MobiDisplay.Get(100);
            fingerp.Action = TutoFingerParam.TutoFingerAction.Place;
            fingerp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", fingerp));
            fingerp = new TutoFingerParam();
            fingerp.TutoComponentID = "finger1";
            fingerp.PosX = MobiDisplay.Get(470);
            fingerp.PosY = MainScene.WIDTH;
            // The target is 200 units to the right of the start: from MobiDisplay.Get(470) to
            // MobiDisplay.Get(470) + MobiDisplay.Get(200), at the same y.
            fingerp.TargetX = fingerp.PosX + MobiDisplay.Get(200);
            fingerp.TargetY = fingerp.PosY;
            fingerp.Action = TutoFingerParam.TutoFingerAction.Move;
            fingerp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", fingerp));

           // The hint stays until the states manager starts closing the current state.
           MainScene.Scene.StatesManager.AddNotifListener("onStartStateClose", onMission_Tuto_6_Care_Step_2_Care_StateChange);
            
        }

        /// <summary>
        /// Unregisters first, so it runs once. It clears the tutorial on any state change, but only
        /// re-dispatches the step notif when the next state is "actioncarelist".
        /// </summary>
        void onMission_Tuto_6_Care_Step_2_Care_StateChange(Notif n)
        {
            MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onMission_Tuto_6_Care_Step_2_Care_StateChange);
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
            if (MainScene.Scene.StatesManager.NextState == "actioncarelist")
            {
                DispatchNotif(currentMissionStepNotif);
            }
        }

        /// <summary>
        /// Keeps the reference to the passed list of succeeded mission ids.
        /// </summary>
        public void InitWithMissionsHistory(List<string> successSbsMissionsIds)
        {
            succededMissionsIds = successSbsMissionsIds;
            DebugUtils.Channel("missionJordan").LogError(UniqueName + " > InitWithMissionsHistory");
        }
       


    }
}
