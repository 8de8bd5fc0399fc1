using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.data.spritesheet;

namespace Game.Tests
{
	[Collection("Game")]
	public class ConfigAssetsTests
	{
		private readonly StartedGame game;

		public ConfigAssetsTests(StartedGame game) { this.game = game; }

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
			List<string> settings = config.GetStateUisToOpen("settings", true);
			Assert.Equal(new List<string> { "uiTopBar", "uiSmartFooter", "uiPopupMessage", "uiTuto", "uiOmnipresentLoader", "uiLetterBox", "uiSettings" }, settings);

			Assert.True(game.SetState("settings"));
			Assert.Equal(sorted(settings), opened());
			Assert.Equal(new List<string> { "uiSettings" }, config.GetStateUisToClose("shop"));
			Assert.Empty(config.GetStateUisToClose("webview"));

			Assert.True(game.SetState("popup"));
			Assert.Equal(sorted(settings.Concat(new[] { "uiPopup" })), opened());
			Assert.Equal(new List<string> { "uiPopup" }, config.GetStateUisToClose("popupgains"));
			Assert.Equal(new List<string> { "uiPopup", "uiSettings" }, sorted(config.GetStateUisToClose("shop")));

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
			am.StackAssetsForUisAndLoad(ids, holder, Priority.HIGH, n => loaded = true);
			try
			{
				Assert.True(game.RunUntil(() => loaded, 5));
				Assert.IsType<Spritesheet>(am.GetAssetContents("item_dog_1_big"));
				Assert.Equal(new Rect(0, 0, 220, 220), am.GetSpriteData("item_dog_1_big", "item_dog_1_big").Frames[0].Frame);

				Shape medium = new Shape();
				medium.SetSpriteIDAndAssetID("item_dog_1_medium", null);
				Assert.Equal(110f, medium.Width);
				Assert.Equal(110f, medium.Height);
				medium.Destroy();
			}
			finally
			{
				am.ReleaseAssetsForUis(ids, holder);
			}
		}
	}
}
