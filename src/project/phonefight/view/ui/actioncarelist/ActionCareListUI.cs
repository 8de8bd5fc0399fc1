/*
 * Builds the care-action list screen: a navigation bar, a care gauge, a strip with three need
 * buttons (feeding, affection, fun) and a vertical scroller of the actions for the selected need.
 * Building happens in InitializeUI, and every later change of need goes through
 * initActionCareList, which rebuilds the scroller from CareActionsManager. A need switch can come
 * from a need button, from SetParams or from the manager's change notifs. The screen also drives
 * two guided flows through SetMissionStep: tutorial mission "6", whose steps lock buttons, point a
 * finger and wait for a care action or button tap, and the parallel care mission, a chain of
 * message boxes. Both kinds of flow talk to the tutorial overlay by dispatching TutoNotif commands
 * and finish a step by re-dispatching the stored step notif.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;

using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.actioncarelist
{
	public class ActionCareListUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware
	{
		/// <summary>
		/// Notif name this screen listens for on itself; its Target must be an ActionCareNeedBt for
		/// the list to switch to that button's need.
		/// </summary>
		public const string CHANGE_ACTION_LIST = "change_action_care_list";		
		
		/// <summary>
		/// Holds the currently selected need type; initActionCareList writes into it, so it always
		/// matches the shown list once built.
		/// </summary>
		protected ActionCareListUIParam uiParam;
								
		/// <summary>
		/// Holds the white strip and the three need buttons so they are drawn as one group in front
		/// of the scroller (ForcedZValue -800).
		/// </summary>
		protected Container topNeedsContainer;
		protected ActionCareListNameModul navigationBar;		
		
		/// <summary>
		/// Background strip under the need buttons; its Y is also the top of the scroller.
		/// </summary>
		protected Container needBg;
		protected Shape needBgChrono;
		protected Shape needBgPix;		
		protected ActionCareNeedBt needBtFun;
		protected ActionCareNeedBt needBtAffection;
		protected ActionCareNeedBt needBtFeeding;
		
		/// <summary>
		/// Listable actions for the current need, refreshed on every rebuild; the tutorial handlers
		/// compare the applied action against its first entry.
		/// </summary>
		protected List<CareActionDto> allActions;
		protected ActionCareGauge careGauge;
		protected ScrollerV scroller;
		
		
		/// <summary>
		/// Does no work; all children are built in InitializeUI.
		/// </summary>
		public ActionCareListUI()
		{
		}
		
		private CareActionsManager manager
		{
			get { return MainScene.Scene.CareActionsManager; }
		}
				
		/// <summary>
		/// Builds the fixed children once, then fills the list for the need held in uiParam.
		/// </summary>
		public override void InitializeUI ()
		{
			// With no param given yet, SetParams stores a default one; isInit is still false here,
			// so no rebuild runs before the need buttons exist.
			if (uiParam == null)
			{
				SetParams(new ActionCareListUIParam());
			}
			
			this.AddNotifListener(CHANGE_ACTION_LIST, onChangeList);

			// The navigation bar is positioned here but only added as a child in
			// initActionCareList.
			navigationBar = new ActionCareListNameModul();
			navigationBar.ForcedZValue = -900;
			
			careGauge = new ActionCareGauge();
			AddChild(careGauge);
			// The gauge is placed directly below the navigation bar, the strip below the gauge and
			// the buttons in the strip, so each position depends on the one before.
			UDisplay.juxtV(careGauge, navigationBar, DisplayAlign.Bottom);
			
			needBg = Pools.Container.Create();
			// Strip spans the full scene width and is 130 scaled units high.
			needBgPix = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), MainScene.WIDTH, MobiDisplay.Get(130));
			needBg.AddChild(needBgPix);
			needBg.ForcedZValue = -780;			
			UDisplay.juxt(needBg, careGauge, DisplayAlign.Bottom).X = MobiDisplay.Get(0);
			
					
			needBtFeeding = new ActionCareNeedBt(CareNeed.Type.FEEDING);
			// Buttons run left to right: feeding 15 units from the strip's left edge, then
			// affection and fun, each 15 units after the previous one.
			UDisplay.align(needBtFeeding, needBg, DisplayAlign.Left).X = MobiDisplay.Get(15f);
			needBtAffection = new ActionCareNeedBt(CareNeed.Type.AFFECTION);
			UDisplay.juxt(needBtAffection, needBtFeeding, DisplayAlign.Right).X += MobiDisplay.Get(15);
			needBtFun = new ActionCareNeedBt(CareNeed.Type.FUN);
			UDisplay.juxt(needBtFun, needBtAffection, DisplayAlign.Right).X += MobiDisplay.Get(15);
			
			
			topNeedsContainer = Pools.Container.Create();
			topNeedsContainer.ForcedZValue = -800;
			
			// Both manager notifs rebuild the list for the current need, so locked/unlocked or new
			// actions show up while the screen is open.
			MainScene.Scene.CareActionsManager.AddNotifListener("ON_CARE_ACTION_LISTABLE_CHANGED", onListableChange);
			MainScene.Scene.CareActionsManager.AddNotifListener("ON_CARE_ACTION_NEW_CHANGED", onListableChange);
			
			// Must be set before the first rebuild so that later SetParams calls are allowed to
			// rebuild.
			isInit = true;
			initActionCareList(uiParam.NeedType);
			
			// Once the tutorial phase is over, the parallel care mission is started the first time
			// this screen opens and never again after it has been achieved.
			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete && !MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_S4_Care"))
			{
				MainScene.Scene.MissionsManager.StartNewParallelMission("Mission_P_S4_Care");
			}
		}
		
		/// <summary>
		/// Returns false when called before InitializeUI has built the navigation bar, true after
		/// forwarding the request.
		/// </summary>
		public bool OpenNameInput ()
		{
			if (navigationBar == null)
				return false;
			navigationBar.OpenNameInput ();
			return true;
		}
		
		/// <summary>
		/// Rebuilds for the need already selected; ignored while no param has been stored.
		/// </summary>
		private void onListableChange (Notif n)
		{
			if (uiParam != null)
			{
				initActionCareList (uiParam.NeedType);
			}
		}

		/// <summary>
		/// Only a need button as target counts, and choosing the need already shown does nothing,
		/// so the scroller is not torn down for nothing.
		/// </summary>
		private void onChangeList (Notif n)
		{
			if (n.Target is ActionCareNeedBt)
			{
				CareNeed.Type need = (n.Target as ActionCareNeedBt).need;
				if (need != uiParam.NeedType)
				{
					initActionCareList (need);
				}
			}
		}

		/// <summary>
		/// Accepts only ActionCareListUIParam; any other object is ignored. A param is kept when
		/// none is stored yet or when its need differs, so passing the same need twice does not
		/// rebuild.
		/// </summary>
		public override void SetParams(object param)
		{
			bool doInit = false;
			if (param is ActionCareListUIParam)
			{
				if (uiParam == null)
				{
					uiParam = (ActionCareListUIParam)param;
					doInit = true;
				}
				else if (uiParam.NeedType != (param as ActionCareListUIParam).NeedType)
				{
					uiParam = (ActionCareListUIParam)param;
					doInit = true;
				}
			}
			
			// Before InitializeUI the param is only stored; the first build uses it.
			if (isInit && doInit)
			{
				initActionCareList(uiParam.NeedType);
			}
		}
		
		/// <summary>
		/// Rebuilds the list for a need: marks the matching button active, replaces the scroller
		/// and re-adds the bar and button group.
		/// </summary>
		private void initActionCareList (CareNeed.Type needType)
		{
			// Stores the need so later checks (onChangeList, SetParams) compare against what is
			// shown.
			uiParam.NeedType = needType;
			needBtFeeding.Activated = false;
			needBtAffection.Activated = false;
			needBtFun.Activated = false;
			// A need type other than these three leaves all buttons inactive.
			switch (uiParam.NeedType)
			{
				case CareNeed.Type.AFFECTION:
					needBtAffection.Activated = true;
					break;
				case CareNeed.Type.FEEDING:
					needBtFeeding.Activated = true;
					break;
				case CareNeed.Type.FUN:
					needBtFun.Activated = true;
					break;
			}
			
			// The old scroller is removed and destroyed before a new one is made, so at most one
			// scroller is a child at any time.
			if (scroller != null)
			{
				RemoveChild (scroller);
				scroller.Destroy ();
			}
			
			allActions = MainScene.Scene.CareActionsManager.GetAllListableCareActionsDto(uiParam.NeedType);
			
			ArrayList dataArray = new ArrayList();
			// After the tutorial every unlocked action is listed in the manager's order.
			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
			{			
				foreach(CareActionDto activable in allActions)
				{
					if (!activable.IsLocked)
					{
						dataArray.Add(new ActionCareItemModel(activable.ID));
					}
				}
			}
			else
			{
				// During the tutorial at most three items are listed and the loop stops at the
				// first locked action. Example: unlocked, unlocked, locked, unlocked gives two
				// items; five unlocked gives three.
				foreach(CareActionDto activable in allActions)
				{
					if (!activable.IsLocked && dataArray.Count < 3)
					{
						dataArray.Add(new ActionCareItemModel(activable.ID));
					}
					else
					{
						break;
					}
				}
			}
						
			// Scroller sized 634 by 600 scaled units, with the item renderer type ActionCareItem
			// filling one row per model in dataArray.
			scroller = new ScrollerV(new Vector2(MobiDisplay.Get(634), MobiDisplay.Get(600)), MobiDisplay.Get(150), MobiDisplay.Get(4), typeof(ActionCareItem));
			scroller.X = MobiDisplay.Get(6);
			scroller.Y = needBg.Y;
			scroller.Data = dataArray;
			// Inserted at index 0, ahead of the bar and the need group in child order.
			AddChild (scroller, 0);
			
			// The bar and the button group are added again on every rebuild, after the new
			// scroller.
			AddChild (navigationBar);
						
			topNeedsContainer.AddChild(needBg);
			topNeedsContainer.AddChild(needBtFeeding);
			topNeedsContainer.AddChild(needBtAffection);
			topNeedsContainer.AddChild(needBtFun);
			AddChild(topNeedsContainer);
		}
		
		/// <summary>
		/// Unregisters the mission and list-change handlers this screen registers on the managers,
		/// the need buttons and the navigation bar, then lets the base class tear down the
		/// children.
		/// </summary>
		public override void Destroy ()
		{
			MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onProcess_Mission_Tuto_6_Care_StateClose);
		
			MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_Tuto_6_Care_Step_3_ActionCareList_Feeding_CareActionApplyingStart);
			
			needBtAffection.RemoveNotifListener(BtNotif.ACTIVATE, onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_GotoAffection);
			MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_CareActionApplyingStart);
			
			needBtFun.RemoveNotifListener(BtNotif.ACTIVATE, onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_GotoFun);
			MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_CareActionApplyingStart);
			
			navigationBar.RemoveNotifListener("navigation_bar_back", onMission_Tuto_6_Care_Step_6_ActionCareList_End_GotoCare);
			
			MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_P_Care_CareActionApplyingStart);
			MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onMission_P_Care_StateClose);
			
			MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_LISTABLE_CHANGED", onListableChange);
			MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_NEW_CHANGED", onListableChange);			
			
			base.Destroy ();
		}

		#region IStepByStepMissionAware member

		/// <summary>
		/// Name this screen reports as a mission-aware component.
		/// </summary>
		public string UniqueName
		{
			get { return "uiActionCareList"; }
		}
		
		/// <summary>
		/// Stores the step notif for later re-dispatch, logs it on two channels, then picks the
		/// flow by mission id; other mission ids are only stored and logged.
		/// </summary>
		public void SetMissionStep (MissionStepNotif ntf)
		{
			currentMissionStepNotif = ntf;			
			DebugUtils.Channel("missionJordan").LogError(UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);
			DebugFW.ERROR(UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);
			
			switch (currentMissionStepNotif.MissionId)
			{
				case "6":
					Process_Mission_Tuto_6_Care();
					break;
				case "Mission_P_S4_Care":
					ProcessParallelMission();
					break;
			}
			
		}
		#endregion
		
		/// <summary>
		/// Starts the parallel care mission: records the start in analytics, refreshes the top bar
		/// and shows the first message.
		/// </summary>
		private void ProcessParallelMission()
		{			
			MainScene.Scene.SendAnalyticsParallelTuto("CareStart");
		
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE_TOPBAR"));
			
			pm_1();
		}
		
		/// <summary>
		/// First message: clears and covers the overlay, shows a non-closable message box whose OK
		/// button leads to pm_2, then adds three focus spots on one row at y 640 (x 112, 320, 528).
		/// </summary>
		private void pm_1()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
	
			TutoSmartFaceParam tsmp = new TutoSmartFaceParam();
			tsmp.SmartFaceParam = new SmartFaceParam();
			tsmp.TutoComponentID = "smartface1";
			tsmp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_CARE_1_MESSAGE");
			tsmp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			tsmp.SmartFaceParam.Enunciator = "none";
			// The OK action is the only way forward, since IsClosable is false.
			tsmp.SmartFaceParam.OkTouchAction = new SmartFaceParam.Action(pm_2);
			tsmp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_CARE_1_BUTTON");
			tsmp.SmartFaceParam.IsClosable = false;
			tsmp.PosX = MobiDisplay.Get(10);
			tsmp.PosY = MobiDisplay.Get(120);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tsmp));
			
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(112), MobiDisplay.Get(640), "focus1")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(320), MobiDisplay.Get(640), "focus2")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(528), MobiDisplay.Get(640), "focus3")));
		}
		
		/// <summary>
		/// Second message; its OK button jumps to pm_4, with one focus spot near the lower left.
		/// </summary>
		private void pm_2()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
	
			TutoSmartFaceParam tsmp = new TutoSmartFaceParam();
			tsmp.SmartFaceParam = new SmartFaceParam();
			tsmp.TutoComponentID = "smartface2";
			tsmp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_CARE_2_MESSAGE");
			tsmp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			tsmp.SmartFaceParam.Enunciator = "none";
			tsmp.SmartFaceParam.OkTouchAction = new SmartFaceParam.Action(pm_4);
			tsmp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_CARE_2_BUTTON");
			tsmp.SmartFaceParam.IsClosable = false;
			tsmp.PosX = MobiDisplay.Get(10);
			tsmp.PosY = MobiDisplay.Get(120);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tsmp));
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(44), MobiDisplay.Get(732), "focus4", 1f)));
		}
		
		/// <summary>
		/// Message with three focus spots stacked in one column at x 528 (y 550, 400, 240) and the
		/// box placed lower at y 620; its OK button also leads to pm_4.
		/// </summary>
		private void pm_3()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
	
			TutoSmartFaceParam tsmp = new TutoSmartFaceParam();
			tsmp.SmartFaceParam = new SmartFaceParam();
			tsmp.TutoComponentID = "smartface3";
			tsmp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_CARE_3_MESSAGE");
			tsmp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			tsmp.SmartFaceParam.Enunciator = "none";
			tsmp.SmartFaceParam.OkTouchAction = new SmartFaceParam.Action(pm_4);
			tsmp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_CARE_3_BUTTON");
			tsmp.SmartFaceParam.IsClosable = false;
			tsmp.PosX = MobiDisplay.Get(10);
			tsmp.PosY = MobiDisplay.Get(620);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tsmp));
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(528), MobiDisplay.Get(550), "focus7", 1.2f)));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(528), MobiDisplay.Get(400), "focus8", 1.2f)));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(528), MobiDisplay.Get(240), "focus9", 1.2f)));
		}
		
		/// <summary>
		/// Last message of the chain; OK ends the parallel mission.
		/// </summary>
		private void pm_4()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
	
			TutoSmartFaceParam tsmp = new TutoSmartFaceParam();
			tsmp.SmartFaceParam = new SmartFaceParam();
			tsmp.TutoComponentID = "smartface4";
			tsmp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_CARE_4_MESSAGE");
			tsmp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			tsmp.SmartFaceParam.Enunciator = "none";
			tsmp.SmartFaceParam.OkTouchAction = new SmartFaceParam.Action(onParallelMissionEnd);
			tsmp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_CARE_4_BUTTON");
			tsmp.SmartFaceParam.IsClosable = false;
			tsmp.PosX = MobiDisplay.Get(70);
			tsmp.PosY = MobiDisplay.Get(400);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tsmp));
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(28), MobiDisplay.Get(920), "focus10")));
		}
		
		/// <summary>
		/// Ends the parallel mission: records analytics, re-dispatches the stored step notif, then
		/// shows a moving finger as a hint.
		/// </summary>
		private void onParallelMissionEnd ()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("CareEnd");
			
			DispatchNotif(currentMissionStepNotif);
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE_TOPBAR"));
			
			// The finger is first placed 100 units below the scene's bottom edge, then an update
			// moves it from (420, 480) to 200 units further right.
			TutoFingerParam tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MainScene.WIDTH / 2;
			tfp.PosY = MainScene.HEIGHT + MobiDisplay.Get(100);
			tfp.Action = TutoFingerParam.TutoFingerAction.Place;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
			
			tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MobiDisplay.Get(420);
			tfp.PosY = MobiDisplay.Get(480);
			tfp.TargetX = tfp.PosX + MobiDisplay.Get(200);
			tfp.TargetY = tfp.PosY;
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tfp));
			
			// Whichever comes first, a care action being applied or a state starting to close,
			// clears the overlay; each handler removes itself so it runs once.
			MainScene.Scene.CareActionsManager.AddNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_P_Care_CareActionApplyingStart);
			MainScene.Scene.StatesManager.AddNotifListener("onStartStateClose", onMission_P_Care_StateClose);
		}
		
		private void onMission_P_Care_CareActionApplyingStart (Notif n)
		{
			MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_P_Care_CareActionApplyingStart);
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));	
		}
		
		private void onMission_P_Care_StateClose (Notif n)
		{
			MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onMission_P_Care_StateClose);
						
			// Dispatched on the scene rather than on this screen, as the screen is being closed.
			MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));			
		}		
		
		/// <summary>
		/// Handles one step of tutorial mission 6: locks the top bar and navigation bar, arranges
		/// to clear the overlay when a state closes, then runs the handler matching the step id. An
		/// unknown step id only applies the locks.
		/// </summary>
		private void Process_Mission_Tuto_6_Care()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_LOCK_TOPBAR"));
			MainScene.Scene.StatesManager.AddNotifListener("onStartStateClose", onProcess_Mission_Tuto_6_Care_StateClose);
			navigationBar.Lock (true);

			if (currentMissionStepNotif.StepId == "Mission_Tuto_6_Care_Step_3_ActionCareList_Feeding")
			{
				onMission_Tuto_6_Care_Step_3_ActionCareList_Feeding();
			}
			if (currentMissionStepNotif.StepId == "Mission_Tuto_6_Care_Step_4_ActionCareList_Affection")
			{
				onMission_Tuto_6_Care_Step_4_ActionCareList_Affection();
			}
			if (currentMissionStepNotif.StepId == "Mission_Tuto_6_Care_Step_5_ActionCareList_Fun")
			{
				onMission_Tuto_6_Care_Step_5_ActionCareList_Fun();
			}
			if (currentMissionStepNotif.StepId == "Mission_Tuto_6_Care_Step_6_ActionCareList_End")
			{
				onMission_Tuto_6_Care_Step_6_ActionCareList_End();
			}
		}
		
		/// <summary>
		/// Removes itself, so the overlay is cleared only on the first state close after the step
		/// started.
		/// </summary>
		private void onProcess_Mission_Tuto_6_Care_StateClose (Notif n)
		{
			MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onProcess_Mission_Tuto_6_Care_StateClose);			
			
			MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));			
		}
		
		/// <summary>
		/// Final step: unlocks the bar and all three need buttons, points a finger from (100, 800)
		/// toward (0, 900), and waits for the bar's back notif.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_6_ActionCareList_End ()
		{
			navigationBar.Lock (false);
			needBtFeeding.Lock (false);
			needBtAffection.Lock (false);
			needBtFun.Lock (false);	

			TutoFingerParam tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MainScene.WIDTH / 2;
			tfp.PosY = MainScene.HEIGHT + MobiDisplay.Get(100);
			tfp.Action = TutoFingerParam.TutoFingerAction.Place;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
			
			tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MobiDisplay.Get(100);
			tfp.PosY = MobiDisplay.Get(800);
			tfp.TargetX = tfp.PosX - MobiDisplay.Get(100);
			tfp.TargetY = tfp.PosY + MobiDisplay.Get(100);
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tfp));
			
			navigationBar.AddNotifListener("navigation_bar_back", onMission_Tuto_6_Care_Step_6_ActionCareList_End_GotoCare);
		}
		
		/// <summary>
		/// Tapping back clears the overlay and re-dispatches the step notif to finish the step.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_6_ActionCareList_End_GotoCare (Notif n)
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
		
			navigationBar.RemoveNotifListener("navigation_bar_back", onMission_Tuto_6_Care_Step_6_ActionCareList_End_GotoCare);			
			
			DispatchNotif(currentMissionStepNotif);
		}
		
		/// <summary>
		/// Step for the fun need: only the fun button stays unlocked, and the finger hint starts
		/// without a message box.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_5_ActionCareList_Fun ()
		{
			needBtFeeding.Lock (true);
			needBtAffection.Lock (true);
			needBtFun.Lock (false);
			navigationBar.Lock (true);
			
			onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_SmartFace_1_Action();
		}
		
		/// <summary>
		/// Uncovers the overlay, shows the finger moving from (580, 690) toward (480, 890), then
		/// waits for the fun button to activate.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_SmartFace_1_Action ()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNCOVER"));
			
			TutoFingerParam tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MainScene.WIDTH/2;
			tfp.PosY = MainScene.HEIGHT + MobiDisplay.Get(100);
			tfp.Action = TutoFingerParam.TutoFingerAction.Place;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
			
			tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MobiDisplay.Get(580);
			tfp.PosY = MobiDisplay.Get(690);
			tfp.TargetX = tfp.PosX - MobiDisplay.Get(100);
			tfp.TargetY = tfp.PosY + MobiDisplay.Get(200);
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tfp));
			
			needBtFun.AddNotifListener(BtNotif.ACTIVATE, onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_GotoFun);
		}
		
		/// <summary>
		/// Runs once on the first activation of the fun button, then moves on to the action hint at
		/// once.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_GotoFun (Notif n)
		{
			needBtFun.RemoveNotifListener(BtNotif.ACTIVATE, onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_GotoFun);
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			
			TutoFingerParam tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MobiDisplay.Get(470);
			tfp.PosY = MainScene.HEIGHT + MobiDisplay.Get(200);
			tfp.TargetX = tfp.PosX + MobiDisplay.Get(200);
			tfp.TargetY = tfp.PosY;
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tfp));
			
			onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_SmartFace_2_Action();
		}
		
		/// <summary>
		/// Moves the finger from (470, 500) toward (670, 500) and waits for a care action to start.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_SmartFace_2_Action()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNCOVER"));
			
			TutoFingerParam tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MobiDisplay.Get(470);
			tfp.PosY = MobiDisplay.Get(500);
			tfp.TargetX = tfp.PosX + MobiDisplay.Get(200);
			tfp.TargetY = tfp.PosY;
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tfp));
			
			MainScene.Scene.CareActionsManager.AddNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_CareActionApplyingStart);
		}
		
		/// <summary>
		/// Other notif types are ignored. Only applying the first action of the current list
		/// finishes the step; any other action leaves the listener in place.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_CareActionApplyingStart (Notif n)
		{
			if (!(n is CareActionNotif))
			{
				return;
			}
			string careActionId = ((n as CareActionNotif).CareActionDto.ID);
			if (careActionId == allActions[0].ID)
			{
				MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_Tuto_6_Care_Step_5_ActionCareList_Fun_CareActionApplyingStart);
				
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
				
				DispatchNotif(currentMissionStepNotif);
			}
		}
		
		/// <summary>
		/// Step for the affection need: only the affection button is unlocked; a covered overlay
		/// shows a non-closable message whose OK button starts the hint.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_4_ActionCareList_Affection ()
		{
			needBtFeeding.Lock (true);
			needBtAffection.Lock (false);
			needBtFun.Lock (true);
			navigationBar.Lock (true);
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			
			TutoSmartFaceParam tsmp = new TutoSmartFaceParam();
			tsmp.SmartFaceParam = new SmartFaceParam();
			tsmp.TutoComponentID = "smartface1";
			tsmp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_4_ActionCareList_Affection_Smartface_1_Message");
			tsmp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			tsmp.SmartFaceParam.Enunciator = "none";
			tsmp.SmartFaceParam.OkTouchAction = new SmartFaceParam.Action(onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_SmartFace_1_Action);
			tsmp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_4_ActionCareList_Affection_Smartface_1_Button");
			tsmp.SmartFaceParam.IsClosable = false;
			tsmp.PosX = MobiDisplay.Get(100);
			tsmp.PosY = MobiDisplay.Get(180);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tsmp));
		}
		
		/// <summary>
		/// Clears the message, points the finger from (410, 690) toward (310, 890) and waits for
		/// the affection button to activate.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_SmartFace_1_Action ()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNCOVER"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			
			TutoFingerParam tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MainScene.WIDTH/2;
			tfp.PosY = MainScene.HEIGHT + MobiDisplay.Get(100);
			tfp.Action = TutoFingerParam.TutoFingerAction.Place;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
			
			tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MobiDisplay.Get(410);
			tfp.PosY = MobiDisplay.Get(690);
			tfp.TargetX = tfp.PosX - MobiDisplay.Get(100);
			tfp.TargetY = tfp.PosY + MobiDisplay.Get(200);
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tfp));
			
			needBtAffection.AddNotifListener(BtNotif.ACTIVATE, onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_GotoAffection);
		}
		
		/// <summary>
		/// Runs once on the first activation: clears the overlay, places a new finger and goes
		/// straight on to the action hint.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_GotoAffection (Notif n)
		{
			needBtAffection.RemoveNotifListener(BtNotif.ACTIVATE, onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_GotoAffection);
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			
			TutoFingerParam tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MainScene.WIDTH / 2;
			tfp.PosY = MainScene.HEIGHT + MobiDisplay.Get(100);
			tfp.Action = TutoFingerParam.TutoFingerAction.Place;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
			
			tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MobiDisplay.Get(470);
			tfp.PosY = MobiDisplay.Get(500);
			tfp.TargetX = tfp.PosX + MobiDisplay.Get(200);
			tfp.TargetY = tfp.PosY;
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tfp));
			
			onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_SmartFace_2_Action();
		}
		
		/// <summary>
		/// Uncovers the overlay, moves the finger from (470, 500) toward (670, 500) and waits for a
		/// care action to start.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_SmartFace_2_Action()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNCOVER"));
			
			TutoFingerParam tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MobiDisplay.Get(470);
			tfp.PosY = MobiDisplay.Get(500);
			tfp.TargetX = tfp.PosX + MobiDisplay.Get(200);
			tfp.TargetY = tfp.PosY;
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tfp));
			
			MainScene.Scene.CareActionsManager.AddNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_CareActionApplyingStart);
		}
		
		/// <summary>
		/// Finishes the step only when the applied action is the first one in allActions, which
		/// after the button tap holds the affection list.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_CareActionApplyingStart (Notif n)
		{
			if (!(n is CareActionNotif))
			{
				return;
			}
			string careActionId = ((n as CareActionNotif).CareActionDto.ID);
			if (careActionId == allActions[0].ID)
			{
				MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_Tuto_6_Care_Step_4_ActionCareList_Affection_CareActionApplyingStart);
				
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
				
				DispatchNotif(currentMissionStepNotif);
			}
		}
		
		/// <summary>
		/// Step for the feeding need: only the feeding button is unlocked, three focus spots sit on
		/// one row at y 720, and a message box waits for OK.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_3_ActionCareList_Feeding ()
		{
			needBtFeeding.Lock (false);
			needBtAffection.Lock (true);
			needBtFun.Lock (true);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(112), MobiDisplay.Get(720), "focus1", 1.5f)));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(320), MobiDisplay.Get(720), "focus2", 1.5f)));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(528), MobiDisplay.Get(720), "focus3", 1.5f)));
			
			TutoSmartFaceParam tsmp = new TutoSmartFaceParam();
			tsmp.SmartFaceParam = new SmartFaceParam();
			tsmp.TutoComponentID = "smartface1";
			tsmp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_3_ActionCareList_Feeding_Smartface_Message");
			tsmp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			tsmp.SmartFaceParam.Enunciator = "none";
			tsmp.SmartFaceParam.OkTouchAction = new SmartFaceParam.Action(onMission_Tuto_6_Care_Step_3_ActionCareList_Feeding_SmartFace_1_Action);
			tsmp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_3_ActionCareList_Feeding_Smartface_Button");
			tsmp.SmartFaceParam.IsClosable = false;
			tsmp.PosX = MobiDisplay.Get(100);
			tsmp.PosY = MobiDisplay.Get(180);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tsmp));
			
			
		}
		
		/// <summary>
		/// After OK, the second and third focus spots are removed by passing the same values used
		/// to add them, leaving only the first one.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_3_ActionCareList_Feeding_SmartFace_1_Action()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNCOVER"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", new TutoFocusParam(MobiDisplay.Get(320), MobiDisplay.Get(720), "focus2", 1.5f)));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", new TutoFocusParam(MobiDisplay.Get(528), MobiDisplay.Get(720), "focus3", 1.5f)));
			
			TutoFingerParam tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MainScene.WIDTH/2;
			tfp.PosY = MainScene.HEIGHT + MobiDisplay.Get(100);
			tfp.Action = TutoFingerParam.TutoFingerAction.Place;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
			
			tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger1";
			tfp.PosX = MobiDisplay.Get(470);
			tfp.PosY = MobiDisplay.Get(500);
			tfp.TargetX = tfp.PosX + MobiDisplay.Get(200);
			tfp.TargetY = tfp.PosY;
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tfp));
			
			// The step ends only when a care action starts; see the matching handler below.
			MainScene.Scene.CareActionsManager.AddNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_Tuto_6_Care_Step_3_ActionCareList_Feeding_CareActionApplyingStart);
		}
		
		/// <summary>
		/// Same check as the other steps: only the first listed action counts, and the listener
		/// then removes itself before the step notif is re-dispatched.
		/// </summary>
		private void onMission_Tuto_6_Care_Step_3_ActionCareList_Feeding_CareActionApplyingStart (Notif n)
		{
			if (!(n is CareActionNotif))
			{
				return;
			}
			string careActionId = ((n as CareActionNotif).CareActionDto.ID);
			if (careActionId == allActions[0].ID)
			{
				MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onMission_Tuto_6_Care_Step_3_ActionCareList_Feeding_CareActionApplyingStart);
				
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
				
				DispatchNotif(currentMissionStepNotif);
			}
		}
		
		/// <summary>
		/// Stores the ids of finished step-by-step missions as given, without copying or checking
		/// them.
		/// </summary>
		public void InitWithMissionsHistory(List<string> successSbsMissionsIds)
		{
			succededMissionsIds = successSbsMissionsIds;
		}
	}
}
