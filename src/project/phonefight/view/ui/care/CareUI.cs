/*
 * Builds the care screen as a vertical stack of modules and refreshes the XP, bonus, needs and
 * face modules when the model notifies changes. SetParams supplies a CareUIParam. InitializeUI
 * falls back to a default one and then lays out the modules. Each module is placed relative to one
 * already placed, so layout order matters. Destroy removes the model listeners and the mission
 * listeners added by the other part of this class.
 */
using UnityEngine;
using System.Collections;

using com.nordevo.fw.unity;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;

using com.nordevo.fw.unity.view.display;


using com.nordevo.project.phonefight.model;
using com.nordevo.project.phonefight.model.missions;

using com.nordevo.project.phonefight.notif;




using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.utils;





namespace com.nordevo.project.phonefight.view.ui.care
{
    public partial class CareUI : MobiMasterUI, INotifDispatcher , IStepByStepMissionAware
    {

        /// <summary>
        /// Vertical gap; it is subtracted from each module's Y after juxtV places it below the one
        /// above.
        /// </summary>
        protected int modulMargin = MobiDisplay.Get(4);
		
        protected Container careContainer;
        protected FaceModul faceModul;
        protected BonusCareModul bonusCareModul;
        protected NeedsModul needsModul;
        protected SkillsModul skillsModul;
        protected SkillPointsModul skillPointsModul;
        protected XPModul xpModul;
        protected LeaderBoardModul leaderBoardModul;
        protected StatusModul statusModul;
        protected NameModul nameModul;
        protected VisitModul visitModul;
        protected MissionStepNotif missionStepNotif;



		/// <summary>
		/// Set by SetParams; its MobiState gives the model notifs and data, and its ViewMode picks
		/// the third module in the care row.
		/// </summary>
		protected CareUIParam uiParam;
		
		
		public CareUI(){
			Name = "CareUI";
		}



		/// <summary>
		/// Stack order from the top: name, status (right-aligned to name), the care row, skills
		/// with skill points centered on it, XP (right-aligned to name), leaderboard.
		/// </summary>
		protected virtual void initCare(){

            MainScene.Scene.MobiManager.MobiState.EquipmentSlotIdForChange = -1;
            nameModul = new NameModul(uiParam);
            AddChild(nameModul);

            uiParam.MobiState.AddNotifListener("ON_XP_CHANGED", new NotifHandler(onXpChange));
            uiParam.MobiState.AddNotifListener("ON_CARE_NEEDS_CHANGED", new NotifHandler(onCareChange));

            DebugMM.ALSAREX.LogError("XP :" + uiParam.MobiState.XP);



            statusModul = new StatusModul(uiParam);
            // juxtV places statusModul directly below nameModul; lowering Y by modulMargin then
            // sets the gap between them.
            UDisplay.juxtV(statusModul, nameModul, DisplayAlign.Bottom).Y -= modulMargin;
            UDisplay.alignH(statusModul, nameModul, DisplayAlign.Right);
            AddChild(statusModul);

            careContainer = com.nordevo.fw.unity.collections.pools.Pools.Container.Create();

            faceModul = new FaceModul(uiParam);
            careContainer.AddChild(faceModul);

            // Puts the face at the bottom of the container.
            faceModul.Y = careContainer.Height - faceModul.Height;

            bonusCareModul = new BonusCareModul();
            bonusCareModul.X = faceModul.X + faceModul.Width;
            careContainer.AddChild(bonusCareModul);

            // "care_mode_care" adds NeedsModul and "care_mode_visit" adds VisitModul, each right
            // of the bonus module. Any other mode leaves only face and bonus, and needsModul stays
            // null.
            switch (uiParam.ViewMode)
            {
                case "care_mode_care":
                    needsModul = new NeedsModul();
                    needsModul.X = bonusCareModul.X + bonusCareModul.Width;
                    careContainer.AddChild(needsModul);
                    break;

                case "care_mode_visit":

                    visitModul = new VisitModul(uiParam);
                    visitModul.X = bonusCareModul.X + bonusCareModul.Width;
                    careContainer.AddChild(visitModul);
                    break;

                default:
                    break;
            }
            
            UDisplay.juxtV(careContainer, statusModul, DisplayAlign.Bottom).Y -= modulMargin;
            AddChild(careContainer);





            skillsModul = new SkillsModul(uiParam);
            UDisplay.juxtV(skillsModul, careContainer, DisplayAlign.Bottom).Y -= modulMargin;
            AddChild(skillsModul);


            skillPointsModul = new SkillPointsModul(uiParam);
            UDisplay.alignV(skillPointsModul, skillsModul, DisplayAlign.Center);
            AddChild(skillPointsModul);

            xpModul = new XPModul(uiParam);
            UDisplay.juxtV(xpModul, skillsModul, DisplayAlign.Bottom).Y -= modulMargin;
            UDisplay.alignH(xpModul, nameModul, DisplayAlign.Right);
            AddChild(xpModul);

            leaderBoardModul = new LeaderBoardModul();
            UDisplay.juxtV(leaderBoardModul, xpModul, DisplayAlign.Bottom).Y -= modulMargin;
            AddChild(leaderBoardModul);
        }


        void onXpChange(Notif n)
        {
            DebugMM.ALSAREX.LogError("onXpChange :" + uiParam.MobiState.XP);
            xpModul.update();
           
        }


        void onCareChange(Notif n)
        {
            DebugMM.ALSAREX.LogError("onCareChange :" + uiParam.MobiState.CareBonusMultiplier);
            bonusCareModul.update();
            // needsModul exists only in care mode, so this refresh is skipped for the other modes.
            if (needsModul != null)
            {
                needsModul.update();
            }
            faceModul.update();
            

        }



		/// <summary>
		/// Accepts a CareUIParam as is, or a Hashtable whose "CareUI" entry is a nested Hashtable.
		/// Anything else, including null, gives a default CareUIParam.
		/// </summary>
		public override void SetParams(object param){
			if(param is CareUIParam){
				uiParam = (CareUIParam)param;
			}else if(param is Hashtable){
				uiParam = new CareUIParam((Hashtable)((Hashtable)param)["CareUI"]);
			}else{
				uiParam = new CareUIParam();
			}

			if(uiParam == null){
				uiParam = new CareUIParam();
			}
			
			if(isInit){
			}

		}
		
		
		public override void InitializeUI(){
			// Makes sure a default param exists when SetParams was never called, since initCare
			// reads uiParam throughout.
			if(uiParam == null){
				SetParams(null);
			}
			isInit = true;
			initCare();
		}

        /// <summary>
        /// Also removes the mission listeners from the other part of this class, whether or not a
        /// mission step added them.
        /// </summary>
        public override void Destroy()
        {

            if (uiParam != null)
            {
                uiParam.MobiState.RemoveNotifListener("ON_XP_CHANGED", new NotifHandler(onXpChange));
                uiParam.MobiState.RemoveNotifListener("ON_CARE_NEEDS_CHANGED", new NotifHandler(onCareChange));
            }

            MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onMission_Tuto_6_Care_Step_2_Care_StateChange);

            nameModul.RemoveNotifListener("navigation_bar_back", onMission_Tuto_6_Care_Step_7_Care_End_GotoMain);
            RemoveNotifListener("onEndUiClose", onMission_Tuto_6_Care_UiClose);


            base.Destroy();
        }

        public override void Close()
        {
            // Sends the clear through the scene, so tutorial components do not stay on screen
            // after the care UI closes.
            MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));

            base.Close();
        }
		
		

	}

}
