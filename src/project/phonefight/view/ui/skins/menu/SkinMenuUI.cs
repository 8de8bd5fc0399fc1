using UnityEngine;
using System.Collections;
using com.nordevo.project.phonefight.view.ui.skins.list;
using com.nordevo.project.phonefight.view.ui.skins.notifs;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.utils;
using System.Collections.Generic;
using com.nordevo.project.phonefight.view.ui.tuto;

namespace com.nordevo.project.phonefight.view.ui.skins.menu
{
	public class SkinMenuUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware
	{
		//--------------------------------------
		// PRIVATE VARIABLES
		//--------------------------------------

		private SkinMenu menu;
		private NavigationBar navBar;

		private SkinMenuUIParam uiParam;

		//--------------------------------------
		// CONSTRUCTOR
		//--------------------------------------

		public SkinMenuUI()
		{
			Y = MobiDisplay.Get(115);
		}

		//--------------------------------------
		// HANDLERS
		//--------------------------------------

		private void loadListHandler(Notif ntf)
		{
			SkinNotif ntfListLoad = (SkinNotif)ntf;
			SkinListUIParam ntfParams = new SkinListUIParam(ntfListLoad.Part);
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "skinlist", ntfParams));
		}

		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------

		override public void SetParams(object param)
		{
			uiParam = null;
			
			if(param is SkinMenuUIParam)
			{
				uiParam = (SkinMenuUIParam)param;
			}
			else if(param is Hashtable)
			{
				uiParam = new SkinMenuUIParam((Hashtable)((Hashtable)param)["SkinMenuUI"]);
			}
		}

		override public void InitializeUI()
		{
			menu = new SkinMenu();
			menu.Y = MobiDisplay.Get(10);
			menu.AddNotifListener("skinNotifLoadList", loadListHandler);
			AddChild(menu);
			
			navBar = new NavigationBar(false,"main");
			navBar.X = -navBar.Width;
			navBar.Y = navBar.YZero - MobiDisplay.Get(115f);
			AddChild(navBar);
		}

		public override void Open()
		{
			Tween.Create(navBar)
			.Delay(.3f)
			.To(.3f,
				TweenParams.Create()
				.PositionX(0));

			menu.X = -menu.Width;
			Tween.Create(menu)
			.To(.4f,
				TweenParams.Create()
				.PositionX(0)
				.Easing(Back.EaseIn));

			menu.Show();
		}

		public override void Close()
		{
			Tween.Create(navBar)
                .To(.3f,
				TweenParams.Create()
                .PositionX(-navBar.Width));

			Tween.Create(menu)
			.To(.3f,
				TweenParams.Create()
				.PositionX(-menu.Width - MobiDisplay.Get(100f))
				.Easing(new EasingFunction(Quadratic.EaseIn))
				.OnComplete( new CloseEndCommand(this)));
		}

		override public void Destroy()
		{
			if (navBar != null)
			{
				navBar.Destroy();
			}

			MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onMission_Skin_GotoList);

			base.Destroy();
		}



		#region MISSION

		public string UniqueName
		{
			get{return "uiSkinMenu";}
		}

		public void SetMissionStep(MissionStepNotif ntf)
		{
			currentMissionStepNotif = ntf;
			#if !BULLDOG_RELEASE
			DebugUtils.Channel("missionTracker").LogError( UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId );
			#endif
			
			switch(currentMissionStepNotif.MissionId)
			{
				case "1":
							process_Mission_Skin();
						break;
				
				case "Mission_Tuto_Skin":
						process_Mission_Skin();
						break;
			}
		}

		//------------------------
		// MISSION LIFE STEPS
		//------------------------


		private void process_Mission_Skin()
		{
			#if !BULLDOG_RELEASE
			DebugUtils.Channel("missionTracker").LogError( UniqueName + " > Process_Mission_Tuto_1_Awakening > " + currentMissionStepNotif.StepId );
			#endif

			MainScene.Scene.SendAnalyticsLinearTuto("SkinMenuSf1");


			navBar.Lock(true);

			// Finger actor, step 1
			TutoFingerParam tutoFingerParams = new TutoFingerParam();
			tutoFingerParams.TutoComponentID = "finger1";
			tutoFingerParams.PosX = MainScene.WIDTH + MobiDisplay.Get(200);
			tutoFingerParams.PosY = MainScene.HEIGHT/2;
			tutoFingerParams.Action = TutoFingerParam.TutoFingerAction.Place;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD",tutoFingerParams));
			
			// Finger actor, step 2
			tutoFingerParams = new TutoFingerParam();
			tutoFingerParams.TutoComponentID = "finger1";
			tutoFingerParams.PosX = MobiDisplay.Get(410);
			tutoFingerParams.PosY = MobiDisplay.Get(250);
			tutoFingerParams.TargetX = tutoFingerParams.PosX;
			tutoFingerParams.TargetY = tutoFingerParams.PosY - MobiDisplay.Get(200);
			tutoFingerParams.Action = TutoFingerParam.TutoFingerAction.Move;
			tutoFingerParams.Animation = TutoFingerParam.TutoFingerAnimation.Click;

			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE",tutoFingerParams));


			MainScene.Scene.StatesManager.AddNotifListener( "onStartStateClose", onMission_Skin_GotoList );
			
		}

		void onMission_Skin_GotoList(Notif n)
		{
			MainScene.Scene.StatesManager.RemoveNotifListener( "onStartStateClose", onMission_Skin_GotoList );
			MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));

			if(MainScene.Scene.StatesManager.NextState == "skinlist")
			{
				MainScene.Scene.SendAnalyticsLinearTuto("SkinMenuNavBtSkinList");
				DispatchNotif(currentMissionStepNotif);
			}
		}

		public void InitWithMissionsHistory(List<string> successSbsMissionsIds)
		{
			succededMissionsIds = successSbsMissionsIds;
			
			#if !BULLDOG_RELEASE
			DebugUtils.Channel("missionTracker").LogError( UniqueName + " > InitWithMissionsHistory" );
			#endif
		}
		

		#endregion
	}
}
