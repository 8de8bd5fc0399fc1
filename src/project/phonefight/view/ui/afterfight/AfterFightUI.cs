/*
 * Builds the post-fight screen: a result panel with both fighters, a white backdrop holding the
 * pushes and gains panels, and a back bar. Back navigation returns through the fights manager
 * unless a tutorial mission step has redirected it to the "main" state. When the "onEndUiOpen"
 * notification arrives, it may open a level-reward popup and, from a configured level upward, ask
 * native code for an interstitial. A tutorial mission step locks the buttons and adds a speaking
 * smartface and an animated finger, then dispatches the step notification again.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.controller.command.states;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.ui.tuto;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.afterfight
{
	public class AfterFightUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware
	{
		protected AfterFightUIParam uiParam;

		protected NavigationBar backBar;

		protected ResultContainer resultContainer;

		protected GainContainer gainContainer;
		protected PushesContainer pushesContainer;

		protected Shape bg;
		protected Shape bgSeparator;
		protected Shape topSeparator;

		#region constructor

		public AfterFightUI()
			: base()
		{
		}

		#endregion

		/// <summary>
		/// Shortcut to the scene's fights manager; in this class it is read only by the debug line
		/// in InitializeUI.
		/// </summary>
		private FightsManager manager
		{
			get
			{
				return MainScene.Scene.FightsManager;
			}
		}
		
		private void onNavigationBack(Notif n)
		{
			// "searchfight" is the default set in InitializeUI. SetMissionStep switches it to
			// "main", so during tutorials Back dispatches a plain state change instead of going
			// through the fights manager.
			if (forcedPreviousStateId == "searchfight")
			{
				MainScene.Scene.FightsManager.BackFromAfterFight();
			}
			else
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", forcedPreviousStateId, null));
			}
		}

		#region service methods

		public override void SetParams(object param)
		{

			// Any other value, including null, is replaced by a fresh default parameter object.
			if (param is AfterFightUIParam)
			{
				uiParam = (AfterFightUIParam)param;
			}
			else
			{
				uiParam = new AfterFightUIParam();
			}
		}
		
		protected string forcedPreviousStateId;
		
		public override void InitializeUI()
		{
			// Reset on every initialisation, so a redirect made by an earlier SetMissionStep does
			// not carry over.
			forcedPreviousStateId = "searchfight";
			// Covers the case where SetParams was never called before initialisation.
			if (uiParam == null)
			{
				SetParams(null);
			}


			debug("SelectedFight :" + manager.SelectedFight);
			resultContainer = new ResultContainer(uiParam);
			resultContainer.Y = MobiDisplay.Get(500);
			AddChild(resultContainer);

			// White strip the full screen width, spanning Y 100 to 506. This covers the pushes
			// panel at Y 116 and the gains panel at 116 + 214 = 330.
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), MainScene.WIDTH, MobiDisplay.Get(406));
			bg.Y = MobiDisplay.Get(100);
			AddChild(bg);

			bgSeparator = Pools.Shape.Create("smartfooter_top_separator");
			UDisplay.juxt(bgSeparator, bg, DisplayAlign.Top);
			AddChild(bgSeparator);

			pushesContainer = new PushesContainer(uiParam);
			pushesContainer.Y = MobiDisplay.Get(116);
			AddChild(pushesContainer);
			gainContainer = new GainContainer(uiParam);
			gainContainer.Y = pushesContainer.Y + MobiDisplay.Get(214);
			AddChild(gainContainer);

			backBar = new NavigationBar(true, false);
			backBar.ApplyDefaultPos();
			backBar.AddNotifListener("navigation_bar_back", onNavigationBack);
			AddChild(backBar);


			
			// Static back notification set while this screen exists; Destroy sets it back to null.
			CmdBack.BACK_SET_STATE_NOTIF = new Notif("FightsManager");
			
			topSeparator = Pools.Shape.Create("smartfooter_top_separator");
			// Mirrored vertically. After juxt places it against the back bar's bottom, its Y is
			// increased by its own height.
			topSeparator.ScaleY = -1;
			UDisplay.juxt(topSeparator, backBar, DisplayAlign.Bottom).Y += topSeparator.Height;
			topSeparator.X = MobiDisplay.Get(0);
			
			AddChild(topSeparator);

			// The winner laughs, while the loser gets a sad idle behaviour and plays angry on top
			// of it.
			if (uiParam.Fight.IsWon)
			{
				resultContainer.mobi.PlayBehavior("laugh");
				resultContainer.opponent.SetBasicBehavior("breathing_sad");
				resultContainer.opponent.PlayBehavior("angry");
			}
			else
			{
				resultContainer.mobi.SetBasicBehavior("breathing_sad");
				resultContainer.mobi.PlayBehavior("angry");
				resultContainer.opponent.PlayBehavior("laugh");

			}
			
			// The handler removes itself on its first call, so the popup and the ad request run at
			// most once. Destroy also removes it in case it never fired.
			AddNotifListener("onEndUiOpen", onEndUiOpen);
		}

		private void onEndUiOpen(Notif n)
		{
			RemoveNotifListener("onEndUiOpen", onEndUiOpen);
			
			// When a level reward is waiting, opens the "popupgains" state with the achieved
			// level's index as a string ID.
			if (MainScene.Scene.MobiManager.MobiState.HasAchievedLevelToCollect)
			{
				PopupGainsParam popupGainsParam = new PopupGainsParam();
				popupGainsParam.LevelID = MainScene.Scene.MobiManager.MobiState.AchievedLevel.Index.ToString();
				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupgains", popupGainsParam));
			}
			
			// Values of zero or below fall back to 5. For example, a setting of 0 becomes 5, so a
			// mobi at level 5 or higher triggers the interstitial request.
			int chartboostLevel = MainScene.Scene.DbManager.GameSettings.GetInt("LevelAtWhichChartboostPostFight");
			if (chartboostLevel <= 0)
			{
				chartboostLevel = 5;
			}
			
			if (MainScene.Scene.MobiManager.MobiState.LevelIndex >= chartboostLevel)
			{
				// JSON command for the native bridge, asking for an interstitial at the POST_FIGHT
				// hook.
				string nativeParam = "{\"type\":\"ShowInterstitial\",\"param\":{\"hook\":\"POST_FIGHT\"}}";
				MainScene.Scene.NativeBridge.CallNative(nativeParam);
			}
		}
		


		public override void Destroy()
		{
			// Undoes the static assignment made in InitializeUI.
			CmdBack.BACK_SET_STATE_NOTIF = null;
			RemoveNotifListener("onEndUiOpen", onEndUiOpen);
			if (topSeparator != null) topSeparator.Destroy();
			if (bgSeparator != null) bgSeparator.Destroy();
			base.Destroy();

		}
		

		public override void Close()
		{
			// Removes tutorial components, such as the smartface and finger added by mission
			// steps, before the screen closes.
			MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));

			base.Close();
		}

		public override void Open()
		{
			// fire analytics event
			AnalyticsNotif ntf = new AnalyticsNotif();
			// The analytics event is dispatched before the base opening runs.
			ntf.InitSimpleEvent("PostFightView");
			DispatchNotif(ntf);

			base.Open();
		}

		#endregion

		#region IStepByStepMissionAware Implementation

		public string UniqueName
		{
			get
			{
				return "uiAfterFight";
			}
		}

		/// <summary>
		/// Must run after InitializeUI, because it locks controls on gainContainer and
		/// pushesContainer, which are created there. Any mission redirects Back to "main" and gets
		/// the locks. Only missions "2" and "5" get tutorial content.
		/// </summary>
		public void SetMissionStep(MissionStepNotif ntf)
		{
			currentMissionStepNotif = ntf;
			DebugUtils.Channel("missionDebug").LogError(this.UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);

			forcedPreviousStateId = "main";

			gainContainer.btRefight.Lock(true);
			gainContainer.btStats.Lock(true);
			pushesContainer.Lock(true);
			switch (currentMissionStepNotif.MissionId)
			{
				case "2":
					Process_Mission_Tuto_2_FirstFight();
					break;
			}

			// MissionId holds a single value, so at most one of the two switches runs a handler.
			switch (currentMissionStepNotif.MissionId)
			{
				case "5":
					Process_Mission_Tuto_5_SecondFight();
					break;
			}

		}
		

		private void Process_Mission_Tuto_2_FirstFight()
		{
			// After the first fight
			if (currentMissionStepNotif.StepId == "Mission_Tuto_2_FirstFight_Step_2_AfterFight")
			{
				// Add the smartface
				TutoSmartFaceParam tutoSmartFaceParam = new TutoSmartFaceParam();
				tutoSmartFaceParam.TutoComponentID = "smartface1";
				tutoSmartFaceParam.SmartFaceParam = new SmartFaceParam();
				tutoSmartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_2_FirstFight_Step_2_AfterFight_Smartface_1_Message");
				tutoSmartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = 
					new SpriteAssetID("shared_pnj_krambo", "shared");
				tutoSmartFaceParam.SmartFaceParam.Enunciator = "none";
				tutoSmartFaceParam.SmartFaceParam.IsClosable = false;
				tutoSmartFaceParam.SmartFaceParam.ForcedHeight = MobiDisplay.Get(220);
				tutoSmartFaceParam.PosX = MobiDisplay.Get(120);
				tutoSmartFaceParam.PosY = MobiDisplay.Get(200);
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tutoSmartFaceParam));
				
				// add a finger
				TutoFingerParam tutoFingerParam = new TutoFingerParam();
				tutoFingerParam.TutoComponentID = "finger1";
				tutoFingerParam.PosX = MainScene.WIDTH + MobiDisplay.Get(200);
				tutoFingerParam.PosY = MainScene.HEIGHT / 2;
				tutoFingerParam.Action = TutoFingerParam.TutoFingerAction.Place;
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tutoFingerParam));

				// move the finger
				tutoFingerParam = new TutoFingerParam();
				tutoFingerParam.TutoComponentID = "finger1";
				tutoFingerParam.PosX = MobiDisplay.Get(90);
				tutoFingerParam.PosY = MobiDisplay.Get(890);
				tutoFingerParam.TargetX = tutoFingerParam.PosX;
				tutoFingerParam.TargetY = tutoFingerParam.PosY + MobiDisplay.Get(100);
				tutoFingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
				tutoFingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tutoFingerParam));

				// The step notification is dispatched again only after the smartface and the
				// finger have been queued.
				DispatchNotif(currentMissionStepNotif);

			}
			
		}

		private void Process_Mission_Tuto_5_SecondFight()
		{
			// After the second fight
			if (currentMissionStepNotif.StepId == "Mission_Tuto_5_SecondFight_Step_3_AfterFight")
			{
				// Add the smartface
				int len = uiParam.FightGains.Count;
				string fightGainWeakCurrency = "1";
				string fightGainXP = "1";
				GainLoss gain;
				for(int i = 0; i < len;i++)
			    {
					gain = uiParam.FightGains[i];
					if (gain.TargetPropId == "state.WeakCurrency")
					{
						fightGainWeakCurrency = gain.GainValueToInt.ToString();
					}
					if (gain.TargetPropId == "state.XP")
					{
						fightGainXP = gain.GainValueToInt.ToString();
					}
				}
				TutoSmartFaceParam tutoSmartFaceParam = new TutoSmartFaceParam();
				tutoSmartFaceParam.TutoComponentID = "smartface1";
				tutoSmartFaceParam.SmartFaceParam = new SmartFaceParam();
				tutoSmartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_5_SecondFight_Step_3_AfterFight_Smartface_1_Message",
				                                                                       fightGainWeakCurrency, 
				                                                                       fightGainXP);
				tutoSmartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = 
					new SpriteAssetID("shared_pnj_krambo", "shared");
				tutoSmartFaceParam.SmartFaceParam.Enunciator = "none";
				tutoSmartFaceParam.SmartFaceParam.IsClosable = false;
				tutoSmartFaceParam.SmartFaceParam.ForcedHeight = MobiDisplay.Get(220);
				tutoSmartFaceParam.PosX = MobiDisplay.Get(120);
				tutoSmartFaceParam.PosY = MobiDisplay.Get(200);
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tutoSmartFaceParam));
				
				// add a finger
				TutoFingerParam tutoFingerParam = new TutoFingerParam();
				tutoFingerParam.TutoComponentID = "finger1";
				tutoFingerParam.PosX = MainScene.WIDTH + MobiDisplay.Get(200);
				tutoFingerParam.PosY = MainScene.HEIGHT / 2;
				tutoFingerParam.Action = TutoFingerParam.TutoFingerAction.Place;
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tutoFingerParam));

				// move the finger
				tutoFingerParam = new TutoFingerParam();
				tutoFingerParam.TutoComponentID = "finger1";
				tutoFingerParam.PosX = MobiDisplay.Get(90);
				tutoFingerParam.PosY = MobiDisplay.Get(890);
				tutoFingerParam.TargetX = tutoFingerParam.PosX;
				tutoFingerParam.TargetY = tutoFingerParam.PosY + MobiDisplay.Get(100);
				tutoFingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
				tutoFingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tutoFingerParam));

				DispatchNotif(currentMissionStepNotif);

			}			
		}

		public void InitWithMissionsHistory(List<string> successSbsMissionsIds)
		{
			// Keeps the passed list by reference, so later changes made by the caller are visible
			// through it.
			succededMissionsIds = successSbsMissionsIds;
			DebugUtils.Channel("missionDebug").LogError(this.UniqueName + " > InitWithMissionsHistory ");
		}

		#endregion

	}
}
