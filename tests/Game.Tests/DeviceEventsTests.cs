using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui.popup;

namespace Game.Tests
{
	/// <summary>
	/// Jobs the phone starts on its own (a link, a tapped push notification, the battery, a new
	/// position) and the newer data the server announces, as the game handles them.
	/// </summary>
	[Collection("Game")]
	public class DeviceEventsTests
	{
		private readonly StartedGame game;

		public DeviceEventsTests(StartedGame game)
		{
			this.game = game;
			game.ClearLog();
		}

		private MainScene scene { get { return game.Scene; } }
		private MobiState mobi { get { return scene.MobiManager.MobiState; } }
		private CareActionsManager care { get { return scene.CareActionsManager; } }

		/// <summary>What the phone sends to the NativeBridge GameObject.</summary>
		private static void native(string type, string paramJson)
		{
			GameObject.Find("NativeBridge").SendMessage("NativeCall", "{\"type\":\"" + type + "\",\"param\":" + paramJson + "}");
		}

		/// <summary>The tutorial over (links and notifications wait for it), awake, on the settings screen.</summary>
		private void afterTutorial()
		{
			game.EndTutorialMissions();
			if (scene.TimeManager.IsSleeping) scene.TimeManager.Sleep(false);
			// the end of the tutorial re-arms the launch flow: let it run now, as after a resume
			native("onAppDidBecomeActive", "{}");
			Assert.True(game.RunUntil(() => !scene.LaunchManager.IsProcessing && !scene.StatesManager.IsRunning, 15));
			scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_CLEAR));
			Assert.True(game.SetState("settings"));
		}

		/// <summary>A data synchronisation as the launch flow starts it; true when it ended well.</summary>
		private bool synchronize()
		{
			string end = null;
			NotifHandler onEnd = n => end = n.Type;
			string[] ends = { "ON_PROCESS_END_WITH_SUCCESS", "ON_PROCESS_END_WITH_ERROR", "ON_PROCESS_END_WITH_FATAL_ERROR" };
			foreach (string e in ends) scene.DbSynchroManager.AddNotifListener(e, onEnd);
			scene.DbSynchroManager.Synchronize();
			game.RunUntil(() => end != null, 20);
			foreach (string e in ends) scene.DbSynchroManager.RemoveNotifListener(e, onEnd);
			return end == ends[0];
		}

		/// <summary>
		/// Collects the gains popups on main, as the player does, until main shows alone: the reward
		/// and the coins mission it may have achieved wait for no later test.
		/// </summary>
		private void collectOnMain()
		{
			for (int i = 0; i < 6; i++)
			{
				game.RunUntil(() => !scene.StatesManager.IsRunning, 10);
				GainsDisplayer gains = StartedGame.All(scene.StatesManager.GetUI("uiPopupGains")).OfType<GainsDisplayer>().FirstOrDefault();
				if (gains == null && scene.StatesManager.CurrentState == "main") return;
				if (gains == null) scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
				else if (game.RunUntil(() => gains.collectBt.Activated, 5)) game.TapOn(gains.collectBt);
				game.RunFor(1);
			}
		}

		private int running(CareActionDto action)
		{
			return care.GetRunningCareActionsFromActionId(action.ID).Count;
		}

		[Fact]
		public void AFailedFacebookRefreshKeepsTheFriends()
		{
			UserModel user = scene.UserModel;
			bool connected = user.SessionState == FbSessionState.FbSessionStateConnected;
			if (!connected) scene.DispatchNotif(new Notif("NTF_CMD_FB_TRY_LOGIN", true));
			try
			{
				Assert.True(game.RunUntil(() => user.SessionState == FbSessionState.FbSessionStateConnected && user.User.KnownFacebookFriendsList.Count > 0, 5));
				game.RunFor(0.5);
				int known = user.User.KnownFacebookFriendsList.Count;
				int unknown = user.User.UnknownFacebookFriendsList.Count;

				// the phone's answer to a periodic refresh that failed
				native("onFbUserData", "{\"success\":false,\"result\":{}}");
				game.RunFor(0.5);

				Assert.Equal(known, user.User.KnownFacebookFriendsList.Count);
				Assert.Equal(unknown, user.User.UnknownFacebookFriendsList.Count);
			}
			finally
			{
				if (!connected) user.FbLogout();
				game.RunUntil(() => connected == (user.SessionState == FbSessionState.FbSessionStateConnected), 5);
			}
		}

		[Fact]
		public void AnHttpLinkFromThePhoneOpensInTheWebView()
		{
			afterTutorial();
			string url = "http://www.example.com/news";

			List<string> calls = StartedGame.CallsToPhone(() =>
			{
				native("handleUrl", "{\"success\":true,\"result\":{\"url\":\"" + url + "\"}}");
				game.RunFor(1);
			});

			Assert.Contains(calls, c => c.Contains("\"NavigateToUrl\"") && c.Contains(url));
			// this phone has no web view: the game's message about it is closed
			PopupMessageUI popup = (PopupMessageUI)scene.StatesManager.GetUI("uiPopupMessage");
			MobiBt close = StartedGame.All(popup).OfType<MobiBt>().LastOrDefault();
			if (close != null) game.TapOn(close);
			game.RunUntil(() => !scene.StatesManager.IsRunning, 5);
		}

		[Fact]
		public void ATappedRewardNotificationOpensMainAndPaysItsGains()
		{
			afterTutorial();
			ArrayList gains = scene.JsonParser.DecodeToArrayList(scene.DbManager.GameSettings.GetString("PnBackInGameGains", "[]"));
			int expected = mobi.WeakCurrency + gains.Cast<Hashtable>().Sum(g => new GainLoss(g).GainValueToInt);

			// tapped while the app is in the background: the phone hands it over before the app comes back
			native("onAppWillResignActive", "{}");
			native("onReceiveNotif", "{\"success\":true,\"result\":{\"pushNotif\":{\"userInfo\":{\"id\":\"PushNtfIdBackInGameReward###J3\",\"type\":\"ppnBackInGameRwd\"}}}}");
			native("onAppDidBecomeActive", "{}");

			Assert.True(game.RunUntil(() => mobi.WeakCurrency == expected && scene.StatesManager.GetUI("uiMainFace") != null, 15),
				"coins " + mobi.WeakCurrency + " (expected " + expected + "), on " + scene.StatesManager.CurrentState + "\n" + game.Exceptions);
			collectOnMain();
		}

		[Fact]
		public void ComingBackAfterALongerBackgroundThanTheSettingRunsTheLaunchFlow()
		{
			game.RunUntil(() => !scene.LaunchManager.IsProcessing && !scene.StatesManager.IsRunning, 15);
			GameSettings settings = scene.DbManager.GameSettings;
			double longest = settings.GetDouble("BgDurationToConsiderLaunchFlow");
			settings.Update("BgDurationToConsiderLaunchFlow", 1.0);
			try
			{
				// Android pauses the app, no frame runs while it is away, then the phone says it is back
				Engine.Broadcast("OnApplicationPause", true);
				Thread.Sleep(1500);
				Engine.Broadcast("OnApplicationPause", false);
				native("onAppDidBecomeActive", "{}");
				Assert.True(scene.LaunchManager.IsProcessing, "no launch flow after 1.5 s away");
			}
			finally
			{
				settings.Update("BgDurationToConsiderLaunchFlow", longest);
			}
			Assert.True(game.RunUntil(() => !scene.LaunchManager.IsProcessing && !scene.StatesManager.IsRunning, 15), game.Exceptions);
		}

		[Fact]
		public void ChargingTheBatteryRunsTheChargeCareAction()
		{
			CareActionDto charge = care.GetInGameActionDto(CareActionDto.InGameCareActionType.BatteryLevel);
			int before = running(charge);

			native("onBatteryResult", "{\"success\":true,\"result\":{\"state\":\"unplugged\",\"level\":\"0.1\"}}");
			native("onBatteryResult", "{\"success\":true,\"result\":{\"state\":\"charging\",\"level\":\"0.2\"}}");

			Assert.True(game.RunUntil(() => running(charge) == before + 1, 5), "no Charge care action\n" + game.Exceptions);
		}

		[Fact]
		public void WalkingFarEnoughRunsTheWalkCareActionForThatDistance()
		{
			CareActionDto walk = care.GetInGameActionDto(CareActionDto.InGameCareActionType.CoverDistance2);
			int before = running(walk);
			string position = "{\"success\":true,\"result\":{\"lat\":\"{0}\",\"lng\":\"2.3522\",\"authStatus\":\"kCLAuthorizationStatusAuthorized\"}}";

			// where the phone stand-in is, then 156 m north (101 m to 500 m: the second walk)
			native("onGeolocResult", position.Replace("{0}", "48.8566"));
			native("onGeolocResult", position.Replace("{0}", "48.8580"));

			Assert.True(game.RunUntil(() => running(walk) == before + 1, 5), "no walk care action\n" + game.Exceptions);
		}

		[Fact]
		public void DataTheServerAnnouncesAsNewerIsDownloadedAndUsed()
		{
			string dir = Path.Combine(Path.GetTempPath(), "dbupdates_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "dbCareActions.json");
			string bundled = File.ReadAllText(Path.Combine(Resources.Root, "assets", "dbCareActions.json"));
			Func<int> snackPrice = () => ((GainLoss)care.GetActionDto("101").Price).GainValueToInt;
			int price = snackPrice();
			JsonArray changed = JsonNode.Parse(bundled).AsArray();
			changed.First(a => (string)a["id"] == "101")["price"]["def"]["v"] = price - 7;
			File.WriteAllText(file, changed.ToJsonString());
			game.Server.DbUpdatesDir = dir;
			try
			{
				Assert.True(synchronize(), "the synchronisation failed\n" + game.Exceptions);
				Assert.Equal(price - 7, snackPrice());

				// the bundled data back, announced as newer still
				File.WriteAllText(file, bundled);
				File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddSeconds(10));
				Assert.True(synchronize());
				Assert.Equal(price, snackPrice());
			}
			finally
			{
				game.Server.DbUpdatesDir = null;
				Directory.Delete(dir, true);
			}
		}
	}
}
