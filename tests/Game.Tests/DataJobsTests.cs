using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.missions.checkers.factory;
using com.nordevo.project.phonefight.model.missions.checkers.factory.impl;
using com.nordevo.project.phonefight.model.missions.checkers.stdproperty;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui.actioncarelist;
using com.nordevo.project.phonefight.view.ui.mainface.profits;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.settings;
using com.nordevo.project.phonefight.view.ui.skins.list;
using com.nordevo.project.phonefight.view.ui.smartface;
using CareUIParam = com.nordevo.project.phonefight.view.ui.care.CareUIParam;

namespace Game.Tests
{
	/// <summary>
	/// The parts of jobs that only the bundled data opens: more skins than the tutorial owns, the
	/// in-game and revenue care actions, every footer kind, Google Play Games, the reward reminders.
	/// </summary>
	[Collection("Game")]
	public class DataJobsTests
	{
		private readonly StartedGame game;

		public DataJobsTests(StartedGame game)
		{
			this.game = game;
			game.ClearLog();
		}

		private MainScene scene { get { return game.Scene; } }
		private MobiState mobi { get { return scene.MobiManager.MobiState; } }

		private T find<T>(Func<T, bool> cond = null) where T : DisplayObject
		{
			return StartedGame.All(scene).OfType<T>().FirstOrDefault(d => d.IsOnScene && (cond == null || cond(d)));
		}

		/// <summary>Taps the OK of the tutorial bubbles, the collect of a gains popup and the buttons of the messages on screen.</summary>
		private void dismiss()
		{
			for (int i = 0; i < 6; i++)
			{
				GainsDisplayer gains = find<GainsDisplayer>();
				if (gains != null) game.RunUntil(() => gains.collectBt.Activated, 5);
				MobiBt ok = StartedGame.All(scene).OfType<FloatingSmartFace>().SelectMany(f => StartedGame.All(f)).OfType<MobiBt>().FirstOrDefault(b => b.IsOnScene)
					?? (gains == null ? null : gains.collectBt)
					?? StartedGame.All(scene).OfType<PopupMessageUI>().SelectMany(p => StartedGame.All(p)).OfType<MobiBt>().LastOrDefault(b => b.IsOnScene);
				if (ok == null) return;
				game.TapOn(ok);
				game.RunFor(0.7);
			}
		}

		[Fact]
		public void SkinsLeaveEachPartAGenerationAndPastSixteenOwnedTheHurryUpPays()
		{
			SkinManager skins = scene.SkinManager;
			// the tutorial owns three of each part (the default and two random gains) before it generates one
			foreach (string part in new[] { "bg", "hair", "eye", "nose", "mouth" })
				Assert.True(skins.GetSkinItemsForCateg(part, SkinManager.Filter.Unlocked).Count > 3, part);
			mobi.StrongCurrency = 50;
			if (skins.IsGeneratingSkin()) Assert.True(skins.HurryUp());
			// more than 16 owned, hair left as it was, one part still has a skin to generate
			foreach (SkinItem s in skins.GetSkinItems(SkinManager.Filter.Unowned).Where(s => s.CategoryId != "hair").Skip(1))
				if (mobi.OwnedSkins.Count <= 16) s.IsOwned = true;
			Assert.True(mobi.OwnedSkins.Count > 16);
			string categ = skins.GetSkinItems(SkinManager.Filter.Unowned).First(s => s.CategoryId != "hair").CategoryId;
			int owned = skins.GetSkinItemsForCateg(categ, SkinManager.Filter.Owned).Count;
			Assert.True(skins.LaunchSkinGeneration(categ));

			// the hurry-up of the skin list, without enough sims: the message, and the generation goes on
			mobi.StrongCurrency = 0;
			Assert.True(game.SetState("skinlist", new SkinListUIParam(categ)));
			game.RunFor(1);
			SkinChronoPriceBt hurry = find<SkinChronoPriceBt>();
			Assert.NotNull(hurry);
			game.TapOn(hurry.bt);
			game.RunFor(1);
			Assert.True(game.RunUntil(() => scene.StatesManager.CurrentState == "popupnec", 5), "no not-enough-sims message, on " + scene.StatesManager.CurrentState);
			Assert.True(skins.IsGeneratingSkin());

			mobi.StrongCurrency = 50;
			Assert.True(game.SetState("skinlist", new SkinListUIParam(categ)));
			game.RunFor(1);
			hurry = find<SkinChronoPriceBt>();
			game.TapOn(hurry.bt);
			game.RunFor(1);

			Assert.False(skins.IsGeneratingSkin());
			Assert.True(mobi.StrongCurrency < 50);
			Assert.Equal(owned + 1, skins.GetSkinItemsForCateg(categ, SkinManager.Filter.Owned).Count);
		}

		[Fact]
		public void TheCareListRunsTheAppDownloadAndTheRateActionsWhoseGainWaitsOnMain()
		{
			CareActionsManager care = scene.CareActionsManager;
			// each in-game kind the list handles has an action, with the launch gain its reward popup shows
			foreach (CareActionDto.InGameCareActionType t in new[] { CareActionDto.InGameCareActionType.ShareStatus, CareActionDto.InGameCareActionType.APNS,
				CareActionDto.InGameCareActionType.ChangeName, CareActionDto.InGameCareActionType.LikeUs, CareActionDto.InGameCareActionType.RateApp })
				Assert.NotEmpty(care.GetInGameActionDto(t).GainsLaunch);
			CareActionDto video = care.GetActionDto(CareActionDto.CARE_ACTION_ID_WATCH_VIDEO);
			Assert.IsType<WatchVideoPrice>(video.Price);
			// listed while the player's video cohort shows videos (a buyer's does not)
			Assert.Equal(!scene.VideoCohortsManager.IsVideoInvisible, video.IsListable);
			CareActionDto app = care.GetActionDto(CareActionDto.CARE_ACTION_ID_DOWNLOAD_APP);
			Assert.IsType<DownloadAppPrice>(app.Price);
			Assert.Contains(care.GetAllCareActionsDto(), a => a.GainsEnd.Count > 0);

			// past the tutorial and level 1 (where Android unlocks the app download) the list shows both
			game.EndTutorialMissions();
			if (mobi.Level.IsByXpProgressForbidden) mobi.LevelProgress = 1f;
			// the level-up popup first, as the player collects it
			for (int i = 0; i < 4 && (scene.StatesManager.CurrentState != "actioncarelist" || find<GainsDisplayer>() != null); i++)
			{
				game.RunUntil(() => !scene.StatesManager.IsRunning, 10);
				dismiss();
				if (scene.StatesManager.CurrentState != "actioncarelist")
					scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "care", new CareUIParam()));
				game.RunUntil(() => !scene.StatesManager.IsRunning && scene.StatesManager.CurrentState == "actioncarelist", 15);
				game.RunFor(1);
			}
			dismiss();

			game.TapOn(find<ActionCareNeedBt>(b => b.need == app.NeedType).bt);
			Assert.True(game.RunUntil(() => find<ActionCareItem>(i => i.action == app) != null, 5));
			List<string> calls = StartedGame.CallsToPhone(() => { game.TapOn(find<ActionCareItem>(i => i.action == app).bgBuy); game.RunFor(1.5); });
			// the phone shows its offer, the game says so
			Assert.Contains(calls, c => c.Contains("\"DownloadApp\""));
			Assert.True(game.RunUntil(() => find<PopupMessageUI>() != null && !find<PopupMessageUI>().IsEmpty, 5));
			dismiss();

			CareActionDto rate = care.GetInGameActionDto(CareActionDto.InGameCareActionType.RateApp);
			game.TapOn(find<ActionCareNeedBt>(b => b.need == rate.NeedType).bt);
			Assert.True(game.RunUntil(() => find<ActionCareItem>(i => i.action == rate) != null, 5));
			calls = StartedGame.CallsToPhone(() => { game.TapOn(find<ActionCareItem>(i => i.action == rate).bgBuy); game.RunFor(1); });
			Assert.Contains(calls, c => c.Contains("\"RateApp\""));
			Assert.True(scene.UserModel.HasAlreadyRatedThisAppVersion);
			Assert.False(rate.IsListable);
			dismiss();

			// its launch gain waits as a profit row on main; a tap on the row collects it
			scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
			Func<Profit> row = () => find<Profit>(p => !p.Validated && p.Gain != null && p.Gain.CumulId == "CareActionGainsLaunch_" + rate.ID);
			Assert.True(game.RunUntil(() => row() != null && !scene.StatesManager.IsRunning, 15));
			game.RunFor(2);
			dismiss();
			int before = mobi.StrongCurrency;
			Profit profit = row();
			game.Tap(profit.bg.GetRealScaledX(scene) + 100, Screen.height - profit.bg.GetRealScaledY(scene) - profit.bg.Height / 2);
			game.RunFor(1);
			Assert.Equal(before + rate.GainsLaunch[0].GainValueToInt, mobi.StrongCurrency);
			Assert.Null(row());
		}

		[Fact]
		public void EveryFooterKindOnTheAndroidListShowsAndHasAJob()
		{
			Dictionary<FooterType, double> distrib = scene.DbManager.GetFooterTypesDistributionForState("main");
			foreach (FooterType t in new[] { FooterType.PUB, FooterType.WATCH_VIDEO_WIN_SIMS, FooterType.WATCH_VIDEO_WIN_COINS, FooterType.DOWNLOAD_APP_WIN_SIMS, FooterType.DOWNLOAD_APP_WIN_COINS })
				Assert.Contains(t, distrib.Keys);
			foreach (FooterType t in distrib.Keys.Where(k => k != FooterType.PUB))
			{
				// the data's own entry for the kind, else the kind's class, as the footer manager picks it
				FooterData data = scene.DbManager.GetSpecificFooters().FirstOrDefault(f => f.FooterType == t) ?? FooterData.GetFooterData(t, null);
				Assert.False(string.IsNullOrEmpty(data.Text), t.ID);
				Assert.True(data.ActionNotif != null, t.ID + " has nothing to do on a tap");
			}
		}

		[Fact]
		public void GoogleSignsInFromTheConnectPromptOutFromSettingsAndSendsItsBoards()
		{
			UserModel user = scene.UserModel;
			if (user.GoogleSessionState == GoogleSessionState.GoogleSessionStateConnected) user.GoogleLogout();
			Assert.True(game.SetState("popupfacebookconnect"));
			game.RunFor(1);
			// the Google button comes before the social one
			PopupFacebookConnectDisplayContent content = find<PopupFacebookConnectDisplayContent>();
			List<string> calls = StartedGame.CallsToPhone(() => { game.TapOn(Enumerable.Range(0, content.NumChildren).Select(content.GetChildAt).OfType<MobiBt>().First()); game.RunFor(1); });
			Assert.Contains(calls, c => c.Contains("\"InitGooglePlusAction\"") && c.Contains("\"login\""));
			Assert.True(game.RunUntil(() => user.GoogleSessionState == GoogleSessionState.GoogleSessionStateConnected, 5));

			// the leaderboard and achievements buttons of the sign-in bar on main
			calls = StartedGame.CallsToPhone(() =>
			{
				scene.DispatchNotif(new Notif("NTF_CMD_GOOGLE_OPEN_LEADERBOARD", true));
				scene.DispatchNotif(new Notif("NTF_CMD_GOOGLE_OPEN_ACHIEVEMENTS", true));
				game.RunFor(0.5);
			});
			Assert.Contains(calls, c => c.Contains("\"showLeaderboard\""));
			Assert.Contains(calls, c => c.Contains("\"showAchievements\""));

			Assert.True(game.SetState("settings"));
			game.RunFor(1);
			SettingsModuleSimpleButton signOut = StartedGame.All(find<SettingsModuleGoogle>()).OfType<SettingsModuleSimpleButton>().Single();
			// the Google module is the first one: drag the page until it shows
			for (int i = 0; i < 12 && signOut.bt.GetRealScaledY(scene) < 150; i++)
			{
				Input.SimulatePress(320, Screen.height - 700);
				game.RunFor(0.05);
				for (int k = 1; k <= 10; k++) { Input.SimulateMove(320, Screen.height - 700 + 40 * k); game.RunFor(0.03); }
				Input.SimulateRelease(320, Screen.height - 300);
				game.RunFor(0.5);
			}
			calls = StartedGame.CallsToPhone(() => { game.TapOn(signOut.bt); game.RunFor(0.5); });
			Assert.Contains(calls, c => c.Contains("\"InitGooglePlusAction\"") && c.Contains("\"logout\""));
			Assert.Equal(GoogleSessionState.GoogleSessionStateDisconnected, user.GoogleSessionState);
		}

		[Fact]
		public void TheBackInGameRewardRemindersHaveText()
		{
			// the reminders are for players past the tutorial
			game.EndTutorialMissions();
			List<string> calls = StartedGame.CallsToPhone(() => { scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME")); game.RunFor(0.5); });

			MatchCollection rewards = Regex.Matches(string.Join("\n", calls), "\"alertBody\":\"([^\"]*)\",\"alertAction\":\"([^\"]*)\",\"userInfo\":\\{\"id\":\"PushNtfIdBackInGameReward###");
			Assert.NotEmpty(rewards);
			foreach (Match m in rewards)
			{
				Assert.NotEqual("", m.Groups[1].Value);
				Assert.NotEqual("", m.Groups[2].Value);
			}
		}

		[Fact]
		public void ARunningMissionKeepsItsCheckerAndProgressThroughAMissionsUpdate()
		{
			game.EndTutorialMissions();
			MissionsManager missions = scene.MissionsManager;
			MissionSlot slot = missions.GetRunningSlots().First();
			IMission before = slot.RunningMission;
			int coins = mobi.WeakCurrency;
			try
			{
				// "Saver" (earn 500 coins, checked from its production param) running in the slot
				slot.RunningMission = scene.DbManager.BuildMission("104");
				slot.RunningMission.Init();
				// the missions update the server or a raised bundled version brings
				Assert.True(scene.DbManager._____onGetDbsResult(scene.JsonParser.DecodeToHashtable("{\"dbUpdates\":[{\"type\":\"" + DbManager.DB_TYPE_MISSIONS
					+ "\",\"version\":" + scene.DbManager.GameSettings.GetInt(DbManager.DB_TYPE_MISSIONS) + ",\"value\":" + scene.AssetsManager.GetString("dbMissions", "/") + "}]}")));

				IMission saver = missions.GetMission("104");
				mobi.WeakCurrency = coins + 250;
				Assert.True(saver.CheckProgress(null));
				Assert.Equal(0.5, saver.Progress, 3);
				Assert.Equal("", game.Exceptions);
			}
			finally
			{
				slot.RunningMission = before;
				mobi.WeakCurrency = coins;
			}
		}

		[Fact]
		public void AMultiplyMissionOnCoinsTakesItsFractionalMultiplierWhole()
		{
			int coins = mobi.WeakCurrency;
			try
			{
				mobi.WeakCurrency = 40;
				MissionCheckerProperty checker = (MissionCheckerProperty)MissionCheckersFactory.GetChecker(new MCProdParamPropertyMult(1.5f, "state.WeakCurrency"));
				Assert.Equal(60, (int)checker.ValueTo);
			}
			finally
			{
				mobi.WeakCurrency = coins;
			}
		}
	}
}
