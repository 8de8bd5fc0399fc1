/*
 * Runs against the game started once for the "Game" collection and checks three paths driven by
 * its data: the UI lists that states open and close, the loading of a sprite sheet by asset id,
 * and the download of a distant asset pack. The tests read the live Config, AssetsManager and
 * StatesManager, so each one releases what it stacked or listened to.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.data.spritesheet;

namespace Game.Tests
{
	[Collection("Game")]
	public class ConfigAssetsTests
	{
		private readonly StartedGame game;

		public ConfigAssetsTests(StartedGame game) { this.game = game; }

		/// <summary>
		/// Sorted so that comparisons ignore the order in which the states manager opened the UIs.
		/// </summary>
		private List<string> opened()
		{
			return game.Scene.StatesManager.GetOpenedUIsNames().OrderBy(s => s).ToList();
		}

		private List<string> sorted(IEnumerable<string> ids)
		{
			return ids.OrderBy(s => s).ToList();
		}

		[Fact]
		public void OverlayStatesKeepTheUisUnderThemAndOtherStatesCloseWhatTheyDoNotList()
		{
			Config config = game.Scene.Config;
			// The expected list is compared in order, while the opened UIs after SetState are
			// compared sorted.
			List<string> settings = config.GetStateUisToOpen("settings", true);
			Assert.Equal(new List<string> { "uiTopBar", "uiSmartFooter", "uiPopupMessage", "uiTuto", "uiOmnipresentLoader", "uiLetterBox", "uiSettings" }, settings);

			Assert.True(game.SetState("settings"));
			Assert.Equal(sorted(settings), opened());
			Assert.Equal(new List<string> { "uiSettings" }, config.GetStateUisToClose("shop"));
			Assert.Empty(config.GetStateUisToClose("webview"));

			// Popup opens over settings, so every settings UI stays open and only uiPopup is
			// added.
			Assert.True(game.SetState("popup"));
			Assert.Equal(sorted(settings.Concat(new[] { "uiPopup" })), opened());
			Assert.Equal(new List<string> { "uiPopup" }, config.GetStateUisToClose("popupgains"));
			// From popup, shop closes both the overlay and the settings UI under it; the result is
			// sorted because this test does not fix the close order.
			Assert.Equal(new List<string> { "uiPopup", "uiSettings" }, sorted(config.GetStateUisToClose("shop")));

			// Going back to settings closes only uiPopup.
			Assert.True(game.SetState("settings"));
			Assert.Equal(sorted(settings), opened());
		}

		[Fact]
		public void AnAssetIdLoadsASpriteSheetWhoseFrameSizesComeFromItsDescriptor()
		{
			AssetsManager am = game.Scene.AssetsManager;
			List<string> ids = new List<string> { "item_dog_1_big", "item_dog_1_medium" };
			List<string> holder = new List<string> { "uiAssetsTest" };
			bool loaded = false;
			// The callback only flips the flag; RunUntil advances the game until it flips or the
			// limit of 5 passes.
			am.StackAssetsForUisAndLoad(ids, holder, Priority.HIGH, n => loaded = true);
			try
			{
				Assert.True(game.RunUntil(() => loaded, 5));
				Assert.IsType<Spritesheet>(am.GetAssetContents("item_dog_1_big"));
				// The big sprite's frame is 220 by 220, while the medium one gives the Shape 110
				// by 110, so each size comes from its own descriptor.
				Assert.Equal(new Rect(0, 0, 220, 220), am.GetSpriteData("item_dog_1_big", "item_dog_1_big").Frames[0].Frame);

				Shape medium = new Shape();
				medium.SetSpriteIDAndAssetID("item_dog_1_medium", null);
				Assert.Equal(110f, medium.Width);
				Assert.Equal(110f, medium.Height);
				medium.Destroy();
			}
			finally
			{
				// Releasing for the uiAssetsTest holder stops these assets from staying stacked
				// for later tests.
				am.ReleaseAssetsForUis(ids, holder);
			}
		}

		[Fact]
		public void AnAssetPackIsDownloadedIntoTheAssetTableAndNoPackEndsTheRunWithNothing()
		{
			game.ClearLog();
			AssetsManager am = game.Scene.AssetsManager;
			int ends = 0;
			// Counts ALL_COMPLETE notifications; the finally block removes the listener so it does
			// not outlive the test.
			NotifHandler onEnd = n => ends++;
			am.AddNotifListener(AsyncActionNotif.ALL_COMPLETE, onEnd);
			try
			{
				// what RaGetAssetsPackVersion hands on when the answer names no pack
				am.StartLoadDistantAssets(null);
				Assert.True(game.RunUntil(() => ends > 0 && !am.IsLoading, 5), "the run did not end");

				// a pack of one text asset, read as RaGetAssetsPackVersion reads it, its file under the pack's uri
				string dir = Path.Combine(game.DataPath, "pack");
				Directory.CreateDirectory(dir);
				File.WriteAllText(Path.Combine(dir, "txt_pack.xml"), "<root><HELLO>Hello from the pack</HELLO></root>");
				DistantAssetData pack = new DistantAssetData();
				pack.InitWithJson(StringToObjectFactory.DefaultJsonParser.DecodeToHashtable("{\"type\":\"xml\",\"uri\":\"" + new System.Uri(dir).AbsoluteUri
					+ "\",\"assets\":[{\"id\":\"txt_pack_test\",\"type\":\"xml\",\"version\":\"2\",\"isHD\":false,\"files\":[{\"type\":\"xml\",\"name\":\"txt_pack.xml\"}]}]}"));
				// Reset so the next wait counts only the pack's own completion.
				ends = 0;
				am.StartLoadDistantAssets(pack);
				Assert.True(game.RunUntil(() => ends > 0 && !am.IsLoading, 10), "the pack did not load");
				// The downloaded file is recorded under AppResources in the data path, not under
				// the pack's uri.
				Assert.Equal(Path.Combine(game.DataPath, "AppResources", "txt_pack.xml"), game.Scene.Config.GetLocalAssetData("txt_pack_test").Files[0].Name);
				Assert.Equal("Hello from the pack", am.GetString("txt_pack_test", "HELLO"));
				Assert.Equal("", game.Exceptions);
			}
			finally
			{
				am.RemoveNotifListener(AsyncActionNotif.ALL_COMPLETE, onEnd);
			}
		}
	}
}
