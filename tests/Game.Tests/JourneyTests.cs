/*
 * Drives the game through a player's journeys inside the started game of the "Game" collection.
 * Taps land on the centre of real display objects, notifs are dispatched to the scene, and native
 * calls go to the NativeBridge GameObject the way the phone sends them. Most tests first bring the
 * game to a settled main screen through mainAfterTutorial. They put back what they change in the
 * shared game (server answering, version check result, db versions) in finally blocks. Journeys
 * that need a fresh install or a relaunch start the built Player in its own process through
 * PlayerProcess, on a new or copied data folder, and poll the display tree it prints until the
 * expected screen shows.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.missions.checkers.care;
using com.nordevo.project.phonefight.model.missions.checkers.stdproperty;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.mobiface;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.view.ui.mainface.missions;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.searchfight;
using com.nordevo.project.phonefight.view.ui.skins.menu;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.ui.topbar;

namespace Game.Tests
{
	/// <summary>
	/// The player's journeys: taps on the real buttons, the notifs the
	/// UIs and the device send, and for a fresh install or a relaunch the built Player run in its
	/// own process.
	/// </summary>
	[Collection("Game")]
	public class JourneyTests
	{
		/// <summary>
		/// The started game that every test of the collection works on, injected by xUnit.
		/// </summary>
		private readonly StartedGame game;

		public JourneyTests(StartedGame game)
		{
			this.game = game;
			// xUnit builds a new instance for each test, so the log is cleared before every test.
			game.ClearLog();
		}

		/// <summary>
		/// Each of these reads through on every access, so it follows the scene, pet state and
		/// current state as they are now.
		/// </summary>
		private MainScene scene { get { return game.Scene; } }
		private MobiState state { get { return scene.MobiManager.MobiState; } }
		private string current { get { return scene.StatesManager.CurrentState; } }

		/// <summary>
		/// Depth-first walk in pre-order: the object itself, then each child's whole subtree in
		/// child index order. Null gives nothing, and a non-Container gives only itself.
		/// </summary>
		private static IEnumerable<DisplayObject> all(DisplayObject d)
		{
			if (d == null) yield break;
			yield return d;
			Container c = d as Container;
			if (c == null) yield break;
			for (int i = 0; i < c.NumChildren; i++)
				foreach (DisplayObject x in all(c.GetChildAt(i))) yield return x;
		}

		/// <summary>
		/// Everything in the UI registered under id, or nothing when GetUI gives null because that
		/// UI is not open.
		/// </summary>
		private IEnumerable<DisplayObject> ui(string id)
		{
			return all(scene.StatesManager.GetUI(id));
		}

		private void tapOn(DisplayObject d)
		{
			// Centre of the object: its scaled position in the scene plus half its size.
			float x = d.GetRealScaledX(scene) + d.Width / 2;
			float y = d.GetRealScaledY(scene) + d.Height / 2;
			// Tap takes y from the bottom of the screen, so the scene's y is flipped. On a screen
			// 960 high, an object at y 100 that is 40 high has its centre at 120 and is tapped at
			// 840.
			game.Tap(x, Screen.height - y);
		}

		private bool settledIn(string st, double seconds)
		{
			// Checking IsRunning as well means a state whose transition is still running does not
			// count as reached.
			return game.RunUntil(() => !scene.StatesManager.IsRunning && current == st, seconds);
		}

		/// <summary>What the phone sends to the NativeBridge GameObject.</summary>
		private static void native(string type, string paramJson)
		{
			// paramJson is inserted raw, so it must already be valid JSON; type is placed between
			// quotes without escaping.
			GameObject.Find("NativeBridge").SendMessage("NativeCall",
				"{\"type\":\"" + type + "\",\"scene\":\"MainScene\",\"param\":" + paramJson + "}");
		}

		/// <summary>The OK of the smart face on screen.</summary>
		private MobiBt smartFaceOk()
		{
			// A smart face that is hidden or still scaled below 1 counts as not shown yet, so a
			// tap never lands on a face that is still growing in.
			SmartFace sf = ui("uiSmartFace").OfType<SmartFace>().FirstOrDefault();
			if (sf == null || !sf.Visible || sf.Scale < 1) return null;
			// The OK is taken to be the last MobiBt in walk order.
			return all(sf).OfType<MobiBt>().LastOrDefault();
		}

		/// <summary>Ends the tutorial the way other jobs' tests do, awake, on a freshly opened main screen.</summary>
		private void mainAfterTutorial()
		{
			// Order matters: tutorial missions ended, pet awake, launch flow run, tutorial locks
			// cleared, then main opened through another state.
			game.EndTutorialMissions();
			// The pet may have been left asleep, and a sleeping pet keeps the game on the
			// awakening.
			if (scene.TimeManager.IsSleeping) scene.TimeManager.Sleep(false);
			// the end of the tutorial re-arms the launch flow (it would hold the next state change
			// back): let it run now, as after a resume
			native("onAppDidBecomeActive", "{}");
			// Fails the test if the launch flow or a state change is still running after 15
			// seconds.
			Assert.True(game.RunUntil(() => !scene.LaunchManager.IsProcessing && !scene.StatesManager.IsRunning, 15));
			// what the tutorial's end does
			scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_CLEAR));
			scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_UNLOCK_TOPBAR));
			scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_UNLOCK_FOOTER));
			// Going through settings first means the main reached next is freshly opened.
			Assert.True(game.SetState("settings"));
			scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
			// main, maybe under a popup it shows at once
			Assert.True(game.RunUntil(() => !scene.StatesManager.IsRunning && scene.StatesManager.GetUI("uiMainFace") != null, 15), "main did not open, on " + current);
			// One second for a popup that main shows at once to appear before it is dismissed.
			game.RunFor(1);
			dismissPopups();
			Assert.True(settledIn("main", 10), "still on " + current);
		}

		/// <summary>Collects a gains popup, closes an item popup, as the player does, until main shows.</summary>
		private void dismissPopups()
		{
			// At most 8 rounds, each handling one popup, and ending early once main is current. A
			// round that finds neither popup only waits before checking again.
			for (int i = 0; i < 8 && current != "main"; i++)
			{
				GainsDisplayer gains = ui("uiPopupGains").OfType<GainsDisplayer>().FirstOrDefault();
				Popup details = ui("uiPopupBuyDetails").Concat(ui("uiPopupBuyDetailsBis")).OfType<Popup>().FirstOrDefault();
				if (current == "popupgains" && gains != null)
				{
					// The wait's result is ignored: the collect button is tapped even if it never
					// became active within 5 seconds.
					game.RunUntil(() => gains.collectBt.Activated, 5);
					tapOn(gains.collectBt);
				}
				else if (details != null)
				{
					// its close button, in the popup's frame
					Container frame = all(details).OfType<Container>().Skip(1).First();
					// The first MobiBt directly in the frame. Skip(1) passes the first Container
					// of the walk, which is the popup itself when the popup is one.
					tapOn(Enumerable.Range(0, frame.NumChildren).Select(frame.GetChildAt).OfType<MobiBt>().First());
				}
				// A second for the tap to take effect, then up to 10 seconds for the state change
				// it started.
				game.RunFor(1);
				game.RunUntil(() => !scene.StatesManager.IsRunning, 10);
			}
		}

		[Fact]
		public void CancelOnTheConnectPromptOpensTheAwakening()
		{
			// Opens the connect prompt directly, as the launch flow of a first start would.
			Assert.True(game.SetState("popupfacebookconnect"));
			game.RunFor(1);
			PopupFacebookConnectDisplayContent content = ui("uiPopupFacebookConnect").OfType<PopupFacebookConnectDisplayContent>().Single();

			// The cancel button is the first child of its container.
			tapOn(content.btCancelContainer.GetChildAt(0));

			Assert.True(settledIn("awakening", 15), "tapping cancel left the game on " + current + "\n" + game.Exceptions);
			Assert.Null(scene.StatesManager.GetUI("uiPopupFacebookConnect"));
			// The first-launch preference for the prompt is set to 1 once it has been answered.
			Assert.Equal(1, scene.PPHelper.GetInt("MIL_MM_FIRST_LAUNCHED_FORFB", 0));
		}

		[Fact]
		public void TappingTheSleepingFaceWakesThePetUp()
		{
			// Puts the pet to sleep when it is awake, so the awakening has a sleeping face to
			// show.
			if (!scene.TimeManager.IsSleeping) scene.TimeManager.Sleep(true);
			scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_CLEAR)); // another job's tutorial bubble
			// The awakening state opened with the wake-up action in its AwakeningUI parameter.
			Assert.True(game.SetState("awakening",
				new Hashtable { { "AwakeningUI", new Hashtable { { "AwakengingAction", "awakening_wake_up" } } } }));
			// Reads the mouth anchor's current feeling on every call, so waits see it change.
			Func<string> mouth = () => ((MobiFaceUI)scene.StatesManager.GetUI("uiMobiFace")).Face.GetAnchor(AnchorId.Mouth).Model.FeelingId;
			Assert.True(game.RunUntil(() => mouth() == "sleep", 5), "the sleeping mouth does not show");
			// Checked again after 3 seconds: the breathing loop must not replace the sleeping
			// mouth.
			game.RunFor(3); // a whole looped breath keeps the sleeping mouth
			Assert.Equal("sleep", mouth());

			// Four taps on the same screen point, as the fresh install journey sends them.
			for (int i = 0; i < 4; i++) game.Tap(320, 600);

			Assert.True(game.RunUntil(() => smartFaceOk() != null, 10), "no wake-up message\n" + game.Exceptions);
			Assert.False(scene.TimeManager.IsSleeping);
			tapOn(smartFaceOk());
			// main, maybe under a popup it shows at once
			Assert.True(game.RunUntil(() => !scene.StatesManager.IsRunning && scene.StatesManager.GetUI("uiMainFace") != null, 15),
				"OK on the wake-up message left the game on " + current);
			// Waking is recorded both in the preferences and as a completed last sleep period.
			Assert.Equal(1, scene.PPHelper.GetInt("MmHasBeenWakedUpOnce", 0));
			Assert.True(scene.DbManager.GetLastSleepPeriod(DateTime.UtcNow).IsCompleted);
		}

		[Fact]
		public void AForcedContentUpdateTheServerDoesNotAnswerOffersARetry()
		{
			// Ends the tutorial first so that no tutorial step takes over the awakening.
			game.EndTutorialMissions();
			scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_CLEAR));
			Assert.True(game.SetState("awakening",
				new Hashtable { { "AwakeningUI", new Hashtable { { "AwakengingAction", "awakening_force_content_update" } } } }));
			Assert.True(game.RunUntil(() => smartFaceOk() != null, 10), "no download prompt\n" + game.Exceptions);
			// True when a text field of the smart face shows the first line of that wording key.
			Func<string, bool> says = key => ui("uiSmartFace").OfType<TextField>().Any(t => t.Text == MobiString.GetStringList("txt_shared_wording", key)[0]);
			// With the server silent the download fails. Answering is restored in finally even
			// when the assertion fails, because the game is shared with other tests.
			game.Server.Answering = false;
			try
			{
				tapOn(smartFaceOk());
				Assert.True(game.RunUntil(() => says("AWAKENING_SMARTFACE_SYNCHRO_ERROR_MESSAGE") && smartFaceOk() != null, 30), "no error message\n" + game.Exceptions);
			}
			finally
			{
				game.Server.Answering = true;
			}
			// The OK of the error message retries, now with the server answering again.
			tapOn(smartFaceOk());
			Assert.True(game.RunUntil(() => says("AWAKENING_SMARTFACE_SYNCHRO_SUCCESS_MESSAGE") && smartFaceOk() != null, 30), "the retry did not end\n" + game.Exceptions);
			tapOn(smartFaceOk());
			// After the success message's OK the game must leave the awakening.
			Assert.True(game.RunUntil(() => !scene.StatesManager.IsRunning && current != "awakening", 15), "the update kept the game on " + current);
		}

		[Fact]
		public void AnAchievedMissionIsCollectedFromTheMainScreen()
		{
			// the tutorial's level-up unlocks the second and third mission slots
			if (state.LevelIndex < 2) state.LevelProgress = 1f;
			mainAfterTutorial();
			// the missions button slides the list in
			MainMissionDisplayer displayer = ui("uiMainFace").OfType<MainMissionDisplayer>().Single();
			// The button that slides the list in sits in the container named btOpenContainer.
			Container btOpen = all(displayer).OfType<Container>().First(c => c.Name == "btOpenContainer");
			tapOn(all(btOpen).OfType<MobiBt>().First());
			Assert.True(game.RunUntil(() => displayer.IsOpen, 5), "the mission list did not open");
			// Only care and property missions are kept, because notifs alone can achieve them.
			MissionItem item = all(displayer).OfType<MissionItem>().FirstOrDefault(i =>
				i.mission is MissionSingle && (((MissionSingle)i.mission).Checker is MissionCheckerCare || ((MissionSingle)i.mission).Checker is MissionCheckerProperty));
			Assert.True(item != null, "no care or earning mission running: " + string.Join(",", scene.MissionsManager.GetRunningMissions().Select(m => m.Id)));
			MissionSingle mission = (MissionSingle)item.mission;

			// a mission shows its description
			tapOn(item.bg_left);
			Assert.True(settledIn("smartface", 10), "tapping the mission opened " + current);
			Assert.True(game.RunUntil(() => smartFaceOk() != null, 5));
			// The mission's description is one of the texts the smart face shows.
			Assert.Contains(mission.Desc, ui("uiSmartFace").OfType<TextField>().Select(t => t.Text));
			tapOn(smartFaceOk());
			Assert.True(settledIn("main", 10));

			// away from main the player does what it asks: care actions bought, or coins earned
			Assert.True(game.SetState("settings"));
			// Each care action id is sent as a processCareAction notif until the mission is
			// achieved.
			MissionCheckerCare care = mission.Checker as MissionCheckerCare;
			if (care != null)
				foreach (string id in care.CareActionIds)
					if (!mission.IsAchieved) scene.DispatchNotif(new JsonNotif("processCareAction", true, "{\"id\":\"" + id + "\"}"));
			// A property mission, or a care mission still open, gets 100000 coins through a
			// collectGains notif.
			if (!mission.IsAchieved)
			{
				GainLossNotif earn = new GainLossNotif("collectGains", true);
				earn.Gains = new List<GainLoss> { new GainLoss("{\"t\":\"state.WeakCurrency\",\"o\":\"add\",\"v\":100000}") };
				scene.DispatchNotif(earn);
			}
			Assert.True(game.RunUntil(() => mission.IsAchieved, 5), "the mission " + mission.Id + " was not achieved");
			// Totals taken before returning to main, so the reward can be measured.
			int coins = state.WeakCurrency, sims = state.StrongCurrency, tickets = state.LotteryTickets;

			// back on main the reward popup comes with the gains, its collect closes it
			scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
			// The reward is paid with the gains popup, which main opens when the state is set.
			Assert.True(game.RunUntil(() => current == "popupgains" && !scene.StatesManager.IsRunning, 15), "no reward popup, on " + current);
			// The sum of the three currencies is compared, so a reward in any of them counts.
			Assert.True(state.WeakCurrency + state.StrongCurrency + state.LotteryTickets > coins + sims + tickets, "the reward paid nothing");
			GainsDisplayer reward = ui("uiPopupGains").OfType<GainsDisplayer>().Single();
			Assert.True(game.RunUntil(() => reward.collectBt.Activated, 5));
			tapOn(reward.collectBt);
			Assert.True(settledIn("main", 10), "collect went to " + current);
			// A collected mission is no longer running.
			Assert.DoesNotContain(scene.MissionsManager.GetRunningMissions(), m => m.Id == mission.Id);
		}

		[Fact]
		public void AnIdlePlayerOnMainGetsTheSmartFaceMessage()
		{
			mainAfterTutorial();
			// The id is new each run, so a message from an earlier run cannot satisfy the final
			// check.
			string id = "tst_j19_" + Guid.NewGuid().ToString("N");
			// what the server's getSmartData hands to the game
			scene.DbManager.addSmartfacesFromServerJson("[{\"SmartFaceID\":\"" + id + "\",\"Enunciator\":\"phone\",\"PriorityScore\":0,"
				+ "\"IsClosable\":true,\"Messages\":[\"Hello from your mobi\"],\"OkTouchText\":\"OK\"}]");

			// no touch: the auto smart face comes after AutoSmartFaceTouchCancelDuration
			Assert.True(game.RunUntil(() => current == "smartface" && smartFaceOk() != null, 30), "no message while idle on main, on " + current);
			Assert.Contains("Hello from your mobi", ui("uiSmartFace").OfType<TextField>().Select(t => t.Text));

			tapOn(smartFaceOk());
			Assert.True(settledIn("main", 10), "OK on the message left the game on " + current);
			// The answered message's id ends up among the deprecated smart face ids.
			Assert.Contains(id, scene.DbManager.DeprecatedSmartFaceIds);
		}

		[Fact]
		public void AMilDeepLinkFromTheHostOpensItsState()
		{
			mainAfterTutorial(); // which leaves the app in the foreground, its launch flow over

			// Action name in the path, then its JSON parameter escaped for a URL.
			string url = "mil://jsonActionSetState/" + Uri.EscapeDataString("{\"state\":\"settings\"}");
			// The URL arrives wrapped in a successful result, as the host reports an opened link.
			native("handleUrl", "{\"success\":true,\"result\":{\"url\":\"" + url + "\"}}");

			Assert.True(settledIn("settings", 15), "the deep link left the game on " + current + "\n" + game.Exceptions);
		}

		[Fact]
		public void TopBarAndBackButtonsNavigate()
		{
			mainAfterTutorial();

			// coins icon: the shop on its coin packs
			tapOn(ui("uiTopBar").OfType<TopBarButtonCoins>().Single().bt);
			Assert.True(settledIn("shop", 15), "the coins icon opened " + current);
			game.RunFor(1);
			List<string> shown = ui("uiShop").OfType<TextField>().Select(t => t.Text).ToList();
			// Names of the items of one category that the shop shows.
			Func<string, IEnumerable<string>> names = c => scene.ShopManager.GetItems(ShopManager.Filter.None)
				.Where(i => i.CategoryId == c && scene.ShopManager.IsVisibleInShop(i)).Select(i => i.Name);
			// A coin pack is shown and a sim pack is not, so the shop opened on its coin packs.
			Assert.Contains(names("coin").First(), shown);
			Assert.DoesNotContain(names("sim").First(), shown);

			// the navigation bar's back
			tapOn(all(ui("uiShop").OfType<NavigationBar>().Single()).OfType<MobiBt>().First());
			Assert.True(settledIn("main", 15), "back from the shop went to " + current);

			// sims icon: the shop again, left with Android's back key as the phone sends it
			tapOn(ui("uiTopBar").OfType<TopBarButtonSims>().Single().bt);
			Assert.True(settledIn("shop", 15), "the sims icon opened " + current);
			game.RunFor(1);
			// The sims icon opens the shop on its sim packs.
			Assert.Contains(names("sim").First(), ui("uiShop").OfType<TextField>().Select(t => t.Text));
			native("onAndroidBackBtnPressed", "{}");
			Assert.True(settledIn("main", 15), "Android back went to " + current);
		}

		[Fact]
		public void ChangedCoinsSurviveARelaunch()
		{
			// Lets any running state change end before the coins are read.
			game.RunUntil(() => !scene.StatesManager.IsRunning, 10);
			// Expected total: the coins now plus the 321 given below.
			int expected = state.WeakCurrency + 321;
			GainLossNotif gain = new GainLossNotif("collectGains", true);
			gain.Gains = new List<GainLoss> { new GainLoss("{\"t\":\"state.WeakCurrency\",\"o\":\"add\",\"v\":321}") };
			scene.DispatchNotif(gain);
			Assert.True(game.RunUntil(() => state.WeakCurrency == expected, 5));

			// Android puts the app in the background: the game saves, Unity writes its prefs
			Engine.Broadcast("OnApplicationPause", true);
			PlayerPrefs.Save();
			// The Player gets its own copy of the saved data folder, and its Dispose deletes that
			// copy.
			string copy = Path.Combine(Path.GetTempPath(), "journey28_" + Guid.NewGuid().ToString("N"));
			copyDir(game.DataPath, copy);
			// and back to the foreground for the other tests, the gains popup collected
			native("onAppDidBecomeActive", "{}");
			game.RunUntil(() => !scene.LaunchManager.IsProcessing && !scene.StatesManager.IsRunning, 15);
			dismissPopups();

			// The relaunch is a second game started on the copy, not a resume of this one.
			using (PlayerProcess relaunch = new PlayerProcess(copy))
			{
				string shown = null;
				relaunch.WaitFor(t =>
				{
					// The coin count is the TextField directly under the top bar's coins button.
					PlayerProcess.Node coins = t.FirstOrDefault(n => n.Type == "TextField" && n.Parent != null && n.Parent.Type == "TopBarButtonCoins");
					shown = coins == null ? null : coins.Text;
					// Compared as invariant text, the way the Player prints the number.
					return shown == expected.ToString(CultureInfo.InvariantCulture);
				}, 60);
				// WaitFor throws after 60 seconds without a match; this check holds the expected
				// value.
				Assert.True(shown == expected.ToString(CultureInfo.InvariantCulture),
					"coins after relaunch: " + shown + ", expected " + expected + "\n" + relaunch.Errors);
			}
		}

		[Fact]
		public void TheTutorialOfAFreshInstallEndsItsFirstTwoMissions()
		{
			// A data folder that does not exist yet gives the Player a fresh install.
			string dir = Path.Combine(Path.GetTempPath(), "journey3_" + Guid.NewGuid().ToString("N"));
			using (PlayerProcess p = new PlayerProcess(dir))
			{
				// The first visible node of a type; a node is hidden when it or any ancestor is
				// hidden.
				Func<List<PlayerProcess.Node>, string, PlayerProcess.Node> ofType = (t, type) => t.FirstOrDefault(n => n.Type == type && !n.Hidden);
				// A smart face's OK is its first direct MobiBt child.
				Func<List<PlayerProcess.Node>, PlayerProcess.Node> okOfSmartFace = t =>
				{
					PlayerProcess.Node sf = ofType(t, "SmartFace");
					return sf == null ? null : sf.Children.FirstOrDefault(c => c.Type == "MobiBt");
				};

				// connect prompt: cancel
				p.Tap(p.Settled(t => { PlayerProcess.Node c = ofType(t, "PopupFacebookConnectDisplayContent"); return c == null ? null : c.Children[0].Children[0]; }, 60));

				// "1": the sleeping pet, tapped awake, then its message's OK
				p.WaitFor(t => t.Any(n => n.Type == "AwakeningClock" && n.X < 640) && ofType(t, "FloatingSmartFace") != null, 20);
				// Four tap commands in one send, one per line.
				p.Send("tap 320 600\ntap 320 600\ntap 320 600\ntap 320 600");
				// The OK of the wake-up message, once the awakening UI is on screen.
				p.Tap(p.Settled(t => ofType(t, "AwakeningUI") == null ? null : okOfSmartFace(t), 20));

				// "2": speech on main gives an item, the item's popup, the fight, the level-up
				p.Tap(p.Settled(t => ofType(t, "MainFaceUI") == null ? null : okOfSmartFace(t), 20));
				p.Tap(p.Settled(t => closeOf(t, "PopupBuyDetails"), 20));
				// The next OK only once the item popup is closed and main is shown again.
				p.Tap(p.Settled(t => ofType(t, "PopupBuyDetails") != null || ofType(t, "MainFaceUI") == null ? null : okOfSmartFace(t), 20));
				// During the fight, the OK is the floating smart face's first MobiBt.
				p.Tap(p.Settled(t => ofType(t, "FightUI") == null || ofType(t, "FloatingSmartFace") == null ? null
					: ofType(t, "FloatingSmartFace").Children.First(c => c.Type == "MobiBt"), 20));
				List<PlayerProcess.Node> tree = p.WaitFor(t => ofType(t, "LevelUpDisplayer") != null, 90);
				// The level-up names the level at index 1.
				Assert.Contains(tree, n => n.Type == "TextField" && n.Text == scene.DbManager.GetLevel(1).Name);
				Thread.Sleep(2500); // the collect button comes after the gains
				// The collect button is the MobiBt inside the level-up displayer.
				p.Tap(p.Tree().First(n => n.Type == "MobiBt" && n.Ancestors().Any(a => a.Type == "LevelUpDisplayer")));
				p.Tap(p.Settled(t => closeOf(t, "PopupBuyDetails"), 20));

				// both done: level 2, the next tutorial mission speaks on main
				tree = p.WaitFor(t => ofType(t, "PopupBuyDetails") == null && okOfSmartFace(t) != null && ofType(t, "MainFaceUI") != null, 20);
				// Level 2 shows as the text 2 in the top bar's XP gauge.
				Assert.Contains(tree, n => n.Type == "TextField" && n.Text == "2" && n.Ancestors().Any(a => a.Type == "TopBarButtonXpGauge"));
				// The Player prints these lines when tutorial missions 1 and 2 end.
				Assert.Contains("RELEASE MISSION !! => 1", p.Output);
				Assert.Contains("RELEASE MISSION !! => 2", p.Output);
			}
		}

		/// <summary>A popup's close button: the MobiBt right in the popup's frame container.</summary>
		private static PlayerProcess.Node closeOf(List<PlayerProcess.Node> tree, string popupType)
		{
			// Hidden popups are passed over; the close button is the first MobiBt of the popup's
			// direct Container children.
			PlayerProcess.Node popup = tree.FirstOrDefault(n => n.Type == popupType && !n.Hidden);
			return popup == null ? null : popup.Children.Where(c => c.Type == "Container").SelectMany(c => c.Children).FirstOrDefault(c => c.Type == "MobiBt");
		}

		/// <summary>
		/// Recursive copy of files and subfolders. File.Copy does not overwrite, so the destination
		/// is always a new folder.
		/// </summary>
		private static void copyDir(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from)) copyDir(d, Path.Combine(to, Path.GetFileName(d)));
		}

		[Fact]
		public void AndroidBackGoesWhereTheScreensOwnBackButtonGoes()
		{
			mainAfterTutorial();
			// The skin menu's hair button opens the skin list.
			Assert.True(game.SetState("skinmenu"));
			game.RunFor(1);
			tapOn(ui("uiSkinMenu").OfType<SkinMenuBt>().First(b => b.iconID == "skin_bt_hair"));
			Assert.True(settledIn("skinlist", 10), "the hair button opened " + current);
			// Android back must lead to the same state as the screen's own back button.
			native("onAndroidBackBtnPressed", "{}");
			Assert.True(settledIn("skinmenu", 15), "Android back from the skin list went to " + current);

			// past the fight search's and the equipment's own tutorials, which lock their buttons
			foreach (string id in new[] { "SearchFight_V14_P1", "SearchFight_V14_P2", "Equipment_V14_P1", "Equipment_V14_P2", "Equipment_V14_P3" })
				state.AddAchievedParallelMission("Mission_P_" + id);
			// Iterates a copy, so a Destroy that changes the running list cannot break the loop.
			foreach (MissionStepByStep m in scene.MissionsManager.RunningParallelMissionsSbs.ToList()) m.Destroy();
			Assert.True(game.SetState("searchfight"));
			game.RunFor(1);
			// The equipment button is found by its wording rather than its position.
			string equipment = MobiString.GetString("txt_shared_wording", "SEARCH_FIGHT_EQUIPMENT_BUTTON");
			tapOn(ui("uiSearchFight").OfType<SearchFightLinkBtn>().First(b => b.tf.Text == equipment).bt);
			Assert.True(settledIn("listobjects", 10), "the equipment button opened " + current);
			native("onAndroidBackBtnPressed", "{}");
			Assert.True(settledIn("searchfight", 15), "Android back from the equipment went to " + current);
		}

		[Fact]
		public void ANewerStoreVersionIsSuggestedOnMainAndTheAnswerIsKept()
		{
			mainAfterTutorial();
			var bundle = scene.BundleVersionManager;
			// Precondition: the pet is at least at the level from which the update is offered.
			Assert.True(state.LevelIndex >= scene.DbManager.GameSettings.GetInt("DownloadNewAppLevelAtWhichWeAsk"));
			// what RaCheckAppUpdate hands on for a newer store version that is not forced
			bundle._____setCheckVersionResult(bundle.CurrentBundleVersion + 1, false);
			try
			{
				// a smart face pass adds the card; the smart data refresh (every RaGetSmartDataFreq
				// seconds) drops the ids removed while no newer version was known
				scene.DbManager.GetNextAvailableSmartFace();
				scene.DbManager.ForceCallServerToGetSmartData();
				// The first line of this wording is what the suggestion shows.
				List<string> message = MobiString.GetStringList("txt_smartfaces_wording", "SMARTFACE_sfDownloadNewAppVersion_MESSAGE");
				Assert.True(game.RunUntil(() => current == "smartface" && smartFaceOk() != null, 30), "no suggestion while idle on main, on " + current);
				Assert.Contains(message[0], ui("uiSmartFace").OfType<TextField>().Select(t => t.Text));

				tapOn(smartFaceOk());
				// The suggestion is no longer due once the player's answer has been kept.
				Assert.True(game.RunUntil(() => !bundle.ShouldShowDownloadNewAppVersionToUser(), 10), "the answer was not kept");
				Assert.True(settledIn("main", 10), "the answer left the game on " + current);
			}
			finally
			{
				// The current version is put back so other tests see no newer version.
				bundle._____setCheckVersionResult(bundle.CurrentBundleVersion, false);
			}
		}

		[Fact]
		public void TheForcedUpdateMessageStaysOpenWhenTheLaunchFlowOpensItAgain()
		{
			mainAfterTutorial();
			// The awakening parameter that asks for a forced app update.
			Hashtable force = new Hashtable { { "AwakeningUI", new Hashtable { { "AwakengingAction", "awakening_force_app_update" } } } };
			// The first opening, then a second one with the same parameter, as the launch flow
			// does.
			Assert.True(game.SetState("awakening", force));
			try
			{
				// the launch flow again, as on coming back from the store: the open awakening gets the same param
				Assert.True(game.SetState("awakening", force));
				Assert.True(game.RunUntil(() => smartFaceOk() != null, 10), "no forced-update message");

				// Two rounds: each OK sends the store call, and the message stays open afterwards.
				for (int i = 0; i < 2; i++)
				{
					// CallsToPhone gathers the calls the game makes to the phone while the action
					// runs.
					List<string> calls = StartedGame.CallsToPhone(() => { tapOn(smartFaceOk()); game.RunFor(1); });
					Assert.Contains(calls, c => c.Contains("GoToDownloadFromAppStore"));
					Assert.True(smartFaceOk() != null, "the forced-update message closed");
				}
			}
			finally
			{
				// the other tests go on without the update
				((SmartFaceUI)scene.StatesManager.GetUI("uiSmartFace")).CloseSmartFaceWithoutExitActions();
				game.RunFor(1);
				Assert.True(game.SetState("main"));
			}
			Assert.True(game.RunUntil(() => smartFaceOk() == null, 5), "the forced-update message stayed on main");
		}

		[Fact]
		public void AnInstallOfTheEarlierBundledDataTakesTheChangedFilesAtItsNextStart()
		{
			game.RunUntil(() => !scene.StatesManager.IsRunning, 10);
			// Two dbs are sent back to their earlier install state, the data folder is copied, the
			// dbs are restored here, and a Player on the copy must take the bundled data again.
			DbManager db = scene.DbManager;
			// type, bundled data, install file, the version of an install made before the data change
			// (the footers take the same way, once the footer shows from level 4)
			var dbs = new[]
			{
				Tuple.Create(DbManager.DB_TYPE_SKIN, "dbSkins", "skins.mob", 20),
				Tuple.Create(DbManager.DB_TYPE_CARE, "dbCareActions", "careactions.mob", 45),
			};
			// Feeds a dbUpdates answer holding one db to _____onGetDbsResult, as a server answer
			// would, and returns its result.
			Func<string, int, JsonNode, bool> getDbs = (type, version, value) => db._____onGetDbsResult(scene.JsonParser.DecodeToHashtable(
				"{\"dbUpdates\":[{\"type\":\"" + type + "\",\"version\":" + version + ",\"value\":" + value.ToJsonString() + "}]}"));
			// Versions stored now, so the finally block can restore them.
			int[] versions = dbs.Select(d => db.GameSettings.GetInt(d.Item1)).ToArray();
			string copy = Path.Combine(Path.GetTempPath(), "journey35_" + Guid.NewGuid().ToString("N"));
			try
			{
				// the install as the build before the change left it: the versions of then, fewer entries
				foreach (var d in dbs)
				{
					// The bundled array cut down to its first two entries stands for the earlier,
					// smaller data.
					JsonArray old = JsonNode.Parse(scene.AssetsManager.GetString(d.Item2, "/")).AsArray();
					while (old.Count > 2) old.RemoveAt(2);
					Assert.True(getDbs(d.Item1, d.Item4, old));
				}
				// The settings are saved with the earlier versions before the copy, so the copy
				// holds the earlier install.
				db.GameSettingsDbSave();
				copyDir(game.DataPath, copy);
			}
			finally
			{
				// Back to the bundled data and the stored versions, whatever happened above.
				for (int i = 0; i < dbs.Length; i++)
					getDbs(dbs[i].Item1, versions[i], JsonNode.Parse(scene.AssetsManager.GetString(dbs[i].Item2, "/")));
				db.GameSettingsDbSave();
			}

			using (PlayerProcess relaunch = new PlayerProcess(copy))
			{
				foreach (var d in dbs)
				{
					// Entry count of the bundled data, which the install file must reach.
					int bundled = JsonNode.Parse(scene.AssetsManager.GetString(d.Item2, "/")).AsArray().Count;
					Func<int> installed = () =>
					{
						// A missing or unreadable install file counts as 0 entries.
						string json = FileUtils.DeserializeFile(Path.Combine(copy, "AppResources", d.Item3));
						return json == null ? 0 : JsonNode.Parse(json).AsArray().Count;
					};
					// Each db gets up to 60 seconds for its install file to match the bundled
					// count.
					relaunch.WaitFor(t => installed() == bundled, 60);
				}
			}
		}

		/// <summary>
		/// The built Player in its own process on a data folder: commands on its standard input,
		/// the display tree it prints parsed back (positions summed into screen coordinates).
		/// </summary>
		private sealed class PlayerProcess : IDisposable
		{
			/// <summary>
			/// One printed display object. Its X and Y are screen coordinates, summed from its
			/// parents' positions.
			/// </summary>
			public sealed class Node
			{
				public string Type, Name, Text;
				public float X, Y;
				public bool Hidden;
				public Node Parent;
				public readonly List<Node> Children = new List<Node>();

				/// <summary>
				/// Nearest parent first, up to the root.
				/// </summary>
				public IEnumerable<Node> Ancestors()
				{
					for (Node a = Parent; a != null; a = a.Parent) yield return a;
				}
			}

			/// <summary>
			/// Parses one tree line: indentation of two spaces per level, type, optional quoted
			/// name, position, optional hidden, optional text. For example, four spaces then
			/// TextField "lbl" (10, 20) hidden text="5" gives depth 2, name lbl, x 10, y 20, hidden
			/// and text 5.
			/// </summary>
			private static readonly Regex line = new Regex("^( *)(\\S+)(?: \"([^\"]*)\")? \\(([^,]+), ([^)]+)\\)( hidden)?(?: text=\"(.*)\")?$");
			private readonly Process process;
			/// <summary>
			/// Every stdout line is queued here for Tree to take, and also kept in output.
			/// </summary>
			private readonly BlockingCollection<string> lines = new BlockingCollection<string>();
			private readonly StringBuilder output = new StringBuilder();
			private readonly StringBuilder errors = new StringBuilder();
			/// <summary>
			/// Counts Tree calls, so the end marker can alternate between them.
			/// </summary>
			private int marks;

			private readonly string dataDir;

			/// <summary>The data folder is deleted when the Player is done.</summary>
			public PlayerProcess(string dataDir)
			{
				this.dataDir = dataDir;
				// Runs the Player assembly through dotnet on the given data folder, with all three
				// standard streams redirected.
				ProcessStartInfo psi = new ProcessStartInfo("dotnet");
				psi.ArgumentList.Add(typeof(Player.Program).Assembly.Location);
				psi.ArgumentList.Add("--data");
				psi.ArgumentList.Add(dataDir);
				psi.RedirectStandardInput = true;
				psi.RedirectStandardOutput = true;
				psi.RedirectStandardError = true;
				psi.UseShellExecute = false;
				process = Process.Start(psi);
				// Null data marks the end of the stream and is skipped.
				process.OutputDataReceived += (s, e) => { if (e.Data != null) { lock (output) output.AppendLine(e.Data); lines.Add(e.Data); } };
				process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (errors) errors.AppendLine(e.Data); };
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
			}

			public string Output { get { lock (output) return output.ToString(); } }
			public string Errors { get { lock (errors) return errors.ToString(); } }

			public void Send(string commands)
			{
				process.StandardInput.WriteLine(commands);
				process.StandardInput.Flush();
			}

			public void Tap(Node n)
			{
				// a little inside the object from its bottom-left origin
				Send(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", n.X + 15, 960 - (n.Y + 15)));
			}

			/// <summary>The display tree printed now.</summary>
			public List<Node> Tree()
			{
				// The marker alternates between wait 2 and wait 1, so an echo left over from the
				// previous call cannot end this read.
				string mark = "wait " + (++marks % 2 + 1);
				Send("tree\n" + mark);
				List<Node> nodes = new List<Node>();
				List<Node> stack = new List<Node>();
				bool inTree = false;
				string l;
				// Up to 30 seconds for each line; the Player echoes each command it runs with a ">
				// " prefix.
				while (lines.TryTake(out l, 30000))
				{
					// A new tree echo starts over, dropping any partial tree read before it.
					if (l == "> tree") { inTree = true; nodes.Clear(); stack.Clear(); continue; }
					if (!inTree) continue;
					if (l == "> " + mark) return nodes;
					Match m = line.Match(l);
					// Lines that are not tree entries, such as log output, are skipped.
					if (!m.Success) continue;
					// Two spaces per level, so four leading spaces give depth 2.
					int depth = m.Groups[1].Length / 2;
					Node n = new Node
					{
						Type = m.Groups[2].Value,
						Name = m.Groups[3].Success ? m.Groups[3].Value : null,
						X = float.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture),
						Y = float.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture),
						Hidden = m.Groups[6].Success,
						Text = m.Groups[7].Success ? m.Groups[7].Value : null
					};
					while (stack.Count > depth) stack.RemoveAt(stack.Count - 1);
					// The stack is popped back to depth, so its top is the parent. A child printed
					// at (10, 5) under a parent at (100, 50) ends at (110, 55), and it inherits
					// the parent's hidden flag.
					if (stack.Count > 0)
					{
						n.Parent = stack[stack.Count - 1];
						n.Parent.Children.Add(n);
						n.X += n.Parent.X;
						n.Y += n.Parent.Y;
						n.Hidden |= n.Parent.Hidden;
					}
					stack.Add(n);
					nodes.Add(n);
				}
				// Reached only when no line comes within 30 seconds.
				throw new TimeoutException("the Player printed no tree\n" + Errors);
			}

			/// <summary>Polls the tree until the condition holds; fails after the given seconds.</summary>
			public List<Node> WaitFor(Func<List<Node>, bool> cond, double seconds)
			{
				// The condition is checked before the deadline, so at least one tree is read. On
				// timeout the message carries the last 6000 characters of output.
				DateTime end = DateTime.UtcNow.AddSeconds(seconds);
				while (true)
				{
					List<Node> t = Tree();
					if (cond(t)) return t;
					if (DateTime.UtcNow > end) throw new TimeoutException("the Player never showed the expected screen\n" + Output.Substring(Math.Max(0, Output.Length - 6000)));
					Thread.Sleep(300);
				}
			}

			/// <summary>Waits for a node, then for its opening animation to end, and gives it as shown then.</summary>
			public Node Settled(Func<List<Node>, Node> pick, double seconds)
			{
				// The node must appear, then 700 ms pass for its animation. It is read from a
				// fresh tree, so its position is the final one.
				WaitFor(t => pick(t) != null, seconds);
				Thread.Sleep(700);
				List<Node> t2 = WaitFor(t => pick(t) != null, 5);
				return pick(t2);
			}

			public void Dispose()
			{
				// Asks the Player to quit and kills it after 15 seconds. If sending fails, it
				// kills the Player when it is still running. The data folder is deleted in every
				// case.
				try
				{
					Send("quit");
					if (!process.WaitForExit(15000)) process.Kill();
				}
				catch (Exception)
				{
					if (!process.HasExited) process.Kill();
				}
				process.Dispose();
				if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
			}
		}
	}
}
