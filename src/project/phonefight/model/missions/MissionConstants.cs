/*
 * Holds the mission ids and step-name constants, and turns a mission id into a newly built mission
 * object. BuildStaticMission compares the id against each known ID in turn and constructs the
 * matching type from the tuto namespace. GetDefaultStateWHenLaunchedDuringTutoPhase reads the
 * missions manager on MainScene.Scene. While the tutorial phase is still running, it moves the
 * running step-by-step mission back to a chosen step and returns the name of the state to open
 * with. The nested classes hold only string constants and can't be instantiated.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.missions.tuto;

namespace com.nordevo.project.phonefight.model.missions
{
    public class MissionConstants
    {
        /// <summary>
        /// Only static members are used, and the private constructor stops instances from being
        /// made.
        /// </summary>
        private MissionConstants()
        {}

		/// <summary>
		/// Ids of the tutorial missions and Mission_P_Main, in list order. Entries are typed object
		/// in this ArrayList. Static readonly fixes only the field reference, so the list contents
		/// can still be changed at run time.
		/// </summary>
		public static readonly ArrayList ORDERED_IDS = new ArrayList
		{
			Mission_Tuto_1_Awakening.ID,
			Mission_Tuto_2_FirstFight.ID,
			Mission_Tuto_Skin.ID,
			Mission_P_Main.ID,
		};

		/// <summary>
		/// Ids of the P missions, kept apart from ORDERED_IDS. Mission_P_Skin is in neither list,
		/// though BuildStaticMission can build it.
		/// </summary>
		public static readonly ArrayList PARALLEL_IDS = new ArrayList
		{
			Mission_P_Care.ID,
			Mission_P_SearchFight_V14_P1.ID,
			Mission_P_SearchFight_V14_P2.ID,
			Mission_P_Equipment_V14_P1.ID,
			Mission_P_Equipment_V14_P2.ID,
			Mission_P_Equipment_V14_P3.ID,
			Mission_P_SkillPoints.ID,
		};

		/// <summary>
		/// Unqualified names such as Mission_Tuto_1_Awakening resolve to the nested constant
		/// classes below, so .ID reads their strings. The tuto-qualified names create the mission
		/// types of the imported tuto namespace. Checks run in order, the first match wins, and ids
		/// are compared by string value. An id with no match, including the tutorial ids "3" to "7"
		/// and null, gives null, so callers must handle a null IMission.
		/// </summary>
		public static IMission BuildStaticMission(string sId)
		{
			if (sId == Mission_Tuto_1_Awakening.ID) {
				return new tuto.Mission_Tuto_1_Awakening();
			}
			if (sId == Mission_Tuto_2_FirstFight.ID) {
				return new tuto.Mission_Tuto_2_FirstFight();
			}
			if (sId == Mission_Tuto_Skin.ID) {
				return new tuto.Mission_Tuto_Skin();
			}
			if (sId == Mission_P_Main.ID) {
				return new tuto.Mission_P_Main();
			}
			
			if (sId == Mission_P_Care.ID) {
				return new tuto.Mission_P_Care();
			}
			
			if (sId == Mission_P_Skin.ID) {
				return new tuto.Mission_P_Skin();
			}
			
			if (sId == Mission_P_SearchFight_V14_P1.ID) {
				return new tuto.Mission_P_SearchFight_V14_P1();
			}
			
			if (sId == Mission_P_SearchFight_V14_P2.ID) {
				return new tuto.Mission_P_SearchFight_V14_P2();
			}
			
			if (sId == Mission_P_Equipment_V14_P1.ID) {
				return new tuto.Mission_P_Equipment_V14_P1();
			}
			
			if (sId == Mission_P_Equipment_V14_P2.ID) {
				return new tuto.Mission_P_Equipment_V14_P2();
			}
			
			if (sId == Mission_P_Equipment_V14_P3.ID) {
				return new tuto.Mission_P_Equipment_V14_P3();
			}
			
			if (sId == Mission_P_SkillPoints.ID) {
				return new tuto.Mission_P_SkillPoints();
			}
			return null;
		}

        public static string Debug_FirstMissionID
        {
            get
            {
                if (!DebugUtils.DEBUG_ON) {
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Picks the scene state to open with and rewinds the running tutorial mission to fit it.
        /// Outside the tutorial phase, or with no running step-by-step mission, it returns the
        /// config default and touches no mission. Each recognised tutorial id sets the current step
        /// by index. It returns "awakening" for the first tutorial and "main" for the others. An
        /// unrecognised id falls through to the default.
        /// </summary>
        public static string GetDefaultStateWHenLaunchedDuringTutoPhase()
        {
            string defaultState = MainScene.Scene.Config.DefaultState;
            MissionsManager mission_ms = MainScene.Scene.MissionsManager;
            if (mission_ms.IsTutoPhaseComplete) {
                return defaultState;
            }
            MissionStepByStep tutoMission = mission_ms.RunningSbsMission;
            if (tutoMission == null) {
                return defaultState;
            }
            string missionId = tutoMission.Id;
            string stepId = tutoMission.CurrentStep.StepId;

            if (missionId == Mission_Tuto_1_Awakening.ID) {
                tutoMission._________SetCurrentStepById(0);
                return "awakening";
            }

            if (missionId == Mission_Tuto_2_FirstFight.ID) {
				// The tutorial restarts from a later step once the player owns any item. With
				// owned items and LevelIndex below 2 it goes to step 4, and at LevelIndex 2 or
				// more to step 7. With no owned items (a null or empty list) it goes back to step
				// 0. For example, LevelIndex 1 with one owned item gives step 4.
				System.Collections.Generic.List<com.nordevo.project.phonefight.model.item.dto.ItemDto> equippedItems = MainScene.Scene.ItemsManager.GetItems(com.nordevo.project.phonefight.model.shop.ShopManager.Filter.Owned);
				if (equippedItems != null && equippedItems.Count > 0) {
					if (MainScene.Scene.MobiManager.MobiState.LevelIndex < 2) {
							tutoMission._________SetCurrentStepById(4);
					}
					else {
						tutoMission._________SetCurrentStepById(7);
					}
				}
				else {
					tutoMission._________SetCurrentStepById(0);
				}
                return "main";
            }

			if (missionId == Mission_Tuto_Skin.ID) {
				tutoMission._________SetCurrentStepById(0);
				return "main";
			}

			if (missionId == Mission_Tuto_3_Equipment.ID) {
				tutoMission._________SetCurrentStepById(0);
				return "main";
			}

			if (missionId == Mission_Tuto_4_LuckyBubble.ID) {
				tutoMission._________SetCurrentStepById(0);
				return "main";
			}

			if (missionId == Mission_Tuto_5_SecondFight.ID) {
				// This uses <= rather than the < 2 test above. LevelIndex 2 restarts this mission
				// at step 0, and only LevelIndex 3 or more jumps to step 5.
				if (MainScene.Scene.MobiManager.MobiState.LevelIndex <= 2) {
					tutoMission._________SetCurrentStepById(0);
				}
				else {
					tutoMission._________SetCurrentStepById(5);
				}
                return "main";
			}

			if (missionId == Mission_Tuto_6_Care.ID) {
				tutoMission._________SetCurrentStepById(0);
				return "main";
			}

			if (missionId == Mission_Tuto_7_Missions.ID) {
				tutoMission._________SetCurrentStepById(0);
				return "main";
			}

            return defaultState;
        }

		/// <summary>
		/// Each nested class holds one mission's id and its step ids as constants. The private
		/// constructor keeps it from being created, which is why BuildStaticMission constructs the
		/// tuto namespace types instead.
		/// </summary>
		public class Mission_P_Main
		{
			public const string ID = "Mission_P_Main";
			public const string Step_1 = "Mission_P_Main_Step_1";

			private Mission_P_Main()
			{}
		}

		public class Mission_P_Care
		{
			/// <summary>
			/// The stored id differs from the class name, so saved data and comparisons use
			/// "Mission_P_S4_Care".
			/// </summary>
			public const string ID =  "Mission_P_S4_Care";
			public const string Step_1 = "Mission_P_S4_Care_Step_1";

			private Mission_P_Care()
			{}
		}
		
		public class Mission_P_Skin
		{
			public const string ID =  "Mission_P_Skin";
			public const string Step_1 = "Mission_P_Skin_Step_1";

			private Mission_P_Skin()
			{}
		}
		
		public class Mission_P_SearchFight_V14_P1
		{
			public const string ID =  "Mission_P_SearchFight_V14_P1";
			public const string Step_1 = "Mission_P_SearchFight_V14_P1_Step_1";

			private Mission_P_SearchFight_V14_P1()
			{}
		}
		
		public class Mission_P_SearchFight_V14_P2
		{
			public const string ID =  "Mission_P_SearchFight_V14_P2";
			public const string Step_1 = "Mission_P_SearchFight_V14_P2_Step_1";

			private Mission_P_SearchFight_V14_P2()
			{}
		}
		
		public class Mission_P_Equipment_V14_P1
		{
			public const string ID =  "Mission_P_Equipment_V14_P1";
			public const string Step_1 = "Mission_P_Equipment_V14_P1_Step_1";

			private Mission_P_Equipment_V14_P1()
			{}
		}
		
		public class Mission_P_Equipment_V14_P2
		{
			public const string ID =  "Mission_P_Equipment_V14_P2";
			public const string Step_1 = "Mission_P_Equipment_V14_P2_Step_1";

			private Mission_P_Equipment_V14_P2()
			{}
		}
		
		public class Mission_P_Equipment_V14_P3
		{
			public const string ID =  "Mission_P_Equipment_V14_P3";
			public const string Step_1 = "Mission_P_Equipment_V14_P3_Step_1";

			private Mission_P_Equipment_V14_P3()
			{}
		}
		
		public class Mission_P_SkillPoints
		{
			public const string ID =  "Mission_P_SkillPoints";
			public const string Step_1 = "Mission_P_SkillPoints_Step_1";

			private Mission_P_SkillPoints()
			{}
		}
		
		public class Mission_Tuto_Skin
		{
			public const string ID =  "Mission_Tuto_Skin";
			public const string Step_1_MainSpeech = "Mission_Tuto_Skin_Step_1_MainSpeech";
			public const string Step_2_GotoSkin = "Mission_Tuto_Skin_Step_2_GotoSkin";
			public const string Step_3_SkinMenu = "Mission_Tuto_Skin_Step_3_SkinMenu";
			public const string Step_4_SkinList = "Mission_Tuto_Skin_Step_4_SkinList";

			private Mission_Tuto_Skin()
			{}
		}

		/// <summary>
		/// Tutorial ids are the numeric strings "1" to "7", while the P missions use descriptive
		/// strings. When MissionSingle.FromHashtable finds no stored ranking, it parses a numeric
		/// id like these to derive one.
		/// </summary>
		public class Mission_Tuto_1_Awakening
		{
			public const string ID = "1";
			public const string Step_1_WakeUp = "Mission_Tuto_1_Awakening_Step_1_WakeUp";
			public const string Step_2_Ready = "Mission_Tuto_1_Awakening_Step_2_Ready";
			public const string Step_3_GotoHair = "Mission_Tuto_1_Awakening_Step_3_GotoHair";
			public const string Step_4_GenerateHair_1 = "Mission_Tuto_1_Awakening_Step_4_GenerateHair_1";
			public const string Step_5_GenerateHair_2 = "Mission_Tuto_1_Awakening_Step_5_GenerateHair_2";
			public const string Step_6_GotoMain = "Mission_Tuto_1_Awakening_Step_6_GotoMain";

			private Mission_Tuto_1_Awakening()
			{}
		}

		public class Mission_Tuto_2_FirstFight
		{
			public const string ID = "2";
			public const string Step_1_MainSpeech = "Mission_Tuto_2_FirstFight_Step_1_MainSpeech";
			public const string Step_1_MainSpeech_Gain = "Mission_Tuto_2_FirstFight_Step_1_MainSpeech_Gain";
			public const string Step_1_MainSpeech_Fight = "Mission_Tuto_2_FirstFight_Step_1_MainSpeech_Fight";
			public const string Step_2_AfterFight = "Mission_Tuto_2_FirstFight_Step_2_AfterFight";
			public const string Step_3_LevelUp = "Mission_Tuto_2_FirstFight_Step_3_LevelUp";
			public const string Step_4_AfterLevelUp = "Mission_Tuto_2_FirstFight_Step_4_AfterLevelUp";
			public const string Step_4_AfterLevelUpBis = "Mission_Tuto_2_FirstFight_Step_4_AfterLevelUpBis";
			public const string Step_5 = "Mission_Tuto_2_FirstFight_Step_5";

			private Mission_Tuto_2_FirstFight()
			{}
		}

		public class Mission_Tuto_3_Equipment
		{
			public const string ID = "3";
			public const string Step_1_GotoEquipment = "Mission_Tuto_3_Equipment_Step_1_GotoEquipment";
			public const string Step_1_A_SearchFight = "Mission_Tuto_3_Equipment_Step_1_A_SearchFight";
			public const string Step_2_Speech = "Mission_Tuto_3_Equipment_Step_2_Speech";

			private Mission_Tuto_3_Equipment()
			{}
		}

		public class Mission_Tuto_4_LuckyBubble
		{
			public const string ID = "4";
			public const string Step_1_GotoLuckyBubble = "Mission_Tuto_4_LuckyBubble_Step_1_GotoLuckyBubble";
			public const string Step_2_Play = "Mission_Tuto_4_LuckyBubble_Step_2_Play";
			public const string Step_3_Collect = "Mission_Tuto_4_LuckyBubble_Step_3_Collect";

			private Mission_Tuto_4_LuckyBubble()
			{}
		}

		public class Mission_Tuto_5_SecondFight
		{
			public const string ID = "5";
			public const string Step_1_MainSpeech = "Mission_Tuto_5_SecondFight_Step_1_MainSpeech";
			public const string Step_2_SearchFight = "Mission_Tuto_5_SecondFight_Step_2_SearchFight";
			public const string Step_3_AfterFight = "Mission_Tuto_5_SecondFight_Step_3_AfterFight";
			public const string Step_4_LevelUp = "Mission_Tuto_5_SecondFight_Step_4_LevelUp";
			public const string Step_5_AfterLevelUp = "Mission_Tuto_5_SecondFight_Step_4_AfterLevelUp";
			public const string Step_6_GotoCare = "Mission_Tuto_5_SecondFight_Step_6_GotoCare";

			private Mission_Tuto_5_SecondFight()
			{}
		}

		public class Mission_Tuto_6_Care
		{
			public const string ID = "6";
			public const string Step_1_MainSpeech = "Mission_Tuto_6_Care_Step_1_MainSpeech";
			public const string Step_2_Care = "Mission_Tuto_6_Care_Step_2_Care";
			public const string Step_3_ActionCareList_Feeding = "Mission_Tuto_6_Care_Step_3_ActionCareList_Feeding";
			public const string Step_4_ActionCareList_Affection = "Mission_Tuto_6_Care_Step_4_ActionCareList_Affection";
			public const string Step_5_ActionCareList_Fun = "Mission_Tuto_6_Care_Step_5_ActionCareList_Fun";
			public const string Step_6_ActionCareList_End = "Mission_Tuto_6_Care_Step_6_ActionCareList_End";
			public const string Step_7_Care_End = "Mission_Tuto_6_Care_Step_7_Care_End";
			public const string Step_8_SkinGift = "Mission_Tuto_6_Care_Step_8_SkinGift";

			private Mission_Tuto_6_Care()
			{}
		}

		public class Mission_Tuto_7_Missions
		{
			public const string ID = "7";
			public const string Step_1_MainSpeech = "Mission_Tuto_7_Missions_Step_1_MainSpeech";

			private Mission_Tuto_7_Missions()
			{}
		}
    }
}
