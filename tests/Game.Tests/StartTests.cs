/*
 * Checks start-up in two ways. The shared game, started by the real Main, must have every manager
 * registered, and the bundled JSON data, read from the Resources/assets folder of the test output,
 * must be loaded into the managers. The start test also runs the built Player twice as child
 * processes on one new data folder and reads their printed output. The first run asks for a token
 * and offers Facebook; the second reuses the saved mobi id and opens the awakening screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.skins;

namespace Game.Tests
{
	[Collection("Game")]
	public class StartTests
	{
		private readonly StartedGame game;

		public StartTests(StartedGame game) { this.game = game; }

		[Fact]
		public void AFreshStartRegistersEveryManagerWritesItsSavesAndTheNextStartReadsThemBack()
		{
			// the fixture's game was started by the real Main: each manager is registered under the name its getter reads
			string[] managers = { "DbManager", "GenericServerCallsManager", "DbSynchroManager", "TimeManager", "SettingsManager",
				"PushNotifManager", "GeolocManager", "BatteryManager", "PurchaseManager", "FightsManager", "HotOrNotManager",
				"CareActionsManager", "SkillsManager", "GainsFieldManager", "ShopManager", "ItemsManager", "SkinManager",
				"MissionsManager", "BundleVersionManager", "AssiduityManager", "VideoCohortsManager", "LotteryManager",
				"FooterManager", "MobiManager", "UserModel", "AssetsManagerMediator", "AudioManagerMediator", "LaunchManager" };
			foreach (string name in managers)
			{
				// Reflection reads each MainScene property by name; the property needs a value
				// whose runtime type has that same name.
				object manager = typeof(MainScene).GetProperty(name).GetValue(game.Scene);
				Assert.True(manager != null && manager.GetType().Name == name, name + " is not registered");
			}

			// two runs of the Player on one data folder: a fresh install, then the next launch
			string data = Path.Combine(Path.GetTempPath(), "starttest_" + Guid.NewGuid().ToString("N"));
			try
			{
				// runPlayer returns all of stdout and stderr, including the printed display tree
				// that the Contains checks read.
				string first = runPlayer(data);
				Assert.Contains("PopupFacebookConnectUI \"uiPopupFacebookConnect\"", first);
				Assert.Contains("text=\"Facebook\"", first);
				Assert.Contains("\"action\":\"getToken\"", first);
				// The mobi id is the group of m followed by hex digits after "mid"; without a
				// match the group is empty.
				string mid = Regex.Match(first, "\"mid\":\"(m[0-9a-f]+)\"").Groups[1].Value;
				Assert.NotEqual("", mid);
				// Each save file must exist in AppResources after the first run.
				string saves = Path.Combine(data, "AppResources");
				foreach (string file in new[] { "settings.mob", "mobi.mob", "mobistate.mob", "user.mob", "sleeps.mob" })
				{
					Assert.True(File.Exists(Path.Combine(saves, file)), file + " not written");
				}
				Assert.True(File.Exists(Path.Combine(data, "playerprefs.json")));

				// Running on the same data folder makes this the next launch.
				string second = runPlayer(data);
				// registered from the saves (no new token, same mobi); the first-launch flag read back from the prefs
				Assert.DoesNotContain("\"action\":\"getToken\"", second);
				Assert.Equal(mid, Regex.Match(second, "\"mid\":\"(m[0-9a-f]+)\"").Groups[1].Value);
				Assert.Contains("AwakeningUI \"uiAwakening\"", second);
				Assert.DoesNotContain("uiPopupFacebookConnect", second);
				Assert.DoesNotContain("EXCEPTION:", first + second);
			}
			finally
			{
				// An IOException while deleting is ignored, so cleanup cannot fail the test after
				// the asserts have run.
				try { Directory.Delete(data, true); } catch (IOException) { }
			}
		}

		[Fact]
		public void TheBundledDataIsLoadedIntoTheManagers()
		{
			MainScene scene = game.Scene;
			DbManager db = scene.DbManager;

			JsonArray levels = file("dbLevels").AsArray();
			// GetLastLevelIndex must equal the number of entries in dbLevels, and each entry's
			// Index must lead back to its Name.
			Assert.Equal(levels.Count, db.GetLastLevelIndex());
			foreach (JsonNode level in levels)
			{
				Assert.Equal((string)level["Name"], db.GetLevel((int)level["Index"]).Name);
			}

			// Both sides are sorted id lists, so the load order does not matter, while a missing
			// or extra id fails.
			Assert.Equal(ids(file("dbCareActions").AsArray(), "id"), scene.CareActionsManager.GetAllCareActionsDto().Select(a => a.ID).OrderBy(s => s));
			Assert.Equal(ids(file("dbShopItems")["items"].AsArray(), "i"), scene.ShopManager.GetAllItems().Select(i => i.Id).OrderBy(s => s));
			Assert.Equal(ids(file("dbSkins").AsArray(), "id"), scene.SkinManager.GetSkinItems(SkinManager.Filter.None).Select(s => s.Id).OrderBy(s => s));

			foreach (JsonNode mission in file("dbMissions").AsArray())
			{
				Assert.Equal((string)mission["n"], db.BuildMission((string)mission["id"]).Name);
			}

			JsonNode lottery = file("dbLottery");
			// The length of firstGamesGains must equal the number of faked first lottery games.
			Assert.Equal(lottery["firstGamesGains"].AsArray().Count, db.GetFirstFakedLotteryGamesNum());
			JsonArray days = lottery["values"].AsArray();
			for (int day = 0; day < days.Count; day++)
			{
				// Each day in values must give as many gains as its object has keys; level 1 is
				// used for every day.
				Assert.Equal(days[day].AsObject().Count, db.GetLotteryGame(day, db.GetLevel(1)).Gains.Count);
			}
		}

		private static JsonNode file(string id)
		{
			// Reads one bundled file by id from the copy under the test output folder.
			return JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "assets", id + ".json")));
		}

		private static List<string> ids(JsonArray entries, string key)
		{
			return entries.Select(e => (string)e[key]).OrderBy(s => s).ToList();
		}

		// The built Player: waits for the first screen, prints the display tree, quits; returns all it printed.
		private static string runPlayer(string data)
		{
			// Runs the Player assembly with dotnet, passing the data folder after --data.
			ProcessStartInfo start = new ProcessStartInfo("dotnet");
			start.ArgumentList.Add(typeof(Player.Program).Assembly.Location);
			start.ArgumentList.Add("--data");
			start.ArgumentList.Add(data);
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			using (Process player = Process.Start(start))
			{
				// stderr is read asynchronously while stdout is read to the end, so neither pipe
				// can fill and stall the child process.
				var stderr = player.StandardError.ReadToEndAsync();
				// The script asks the Player to wait, print the tree and quit; closing stdin ends
				// the input.
				player.StandardInput.Write("wait 5000\ntree\nquit\n");
				player.StandardInput.Close();
				string stdout = player.StandardOutput.ReadToEnd();
				// The child gets at most a minute to exit and must exit with code 0.
				Assert.True(player.WaitForExit(60000), "the Player did not quit");
				Assert.Equal(0, player.ExitCode);
				return stdout + stderr.Result;
			}
		}
	}
}
