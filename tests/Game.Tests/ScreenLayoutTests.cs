using System.Collections.Generic;
using System.Linq;
using Xunit;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.luckybubble.panels;
using com.nordevo.project.phonefight.view.ui.searchfight;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.ui.topbar;

namespace Game.Tests
{
	/// <summary>Screens laid out from sprite-frame sizes keep what the player taps on the 640x960 screen.</summary>
	[Collection("Game")]
	public class ScreenLayoutTests
	{
		private readonly StartedGame game;

		public ScreenLayoutTests(StartedGame game)
		{
			this.game = game;
		}

		private MobiState state { get { return game.Scene.MobiManager.MobiState; } }

		/// <summary>Left, bottom, right, top in screen pixels (y up), below the top bar.</summary>
		private float[] box(DisplayObject d)
		{
			float x = d.GetRealScaledX(game.Scene), y = d.GetRealScaledY(game.Scene);
			float[] b = { x, y, x + d.Width, y + d.Height };
			Assert.True(b[0] >= 0 && b[1] >= 0 && b[2] <= 640 && b[3] <= 960 - TopBarUI.HEIGHT,
				d.GetType().Name + " off the screen: " + string.Join(", ", b));
			return b;
		}

		[Fact]
		public void FightSearchOpponentsAndBuyMoreCloseLieOnTheScreen()
		{
			// the four nearby opponents side by side, then the row's "more" button
			Assert.True(game.SetState("searchfight"));
			FightEntryPreview near = null;
			Assert.True(game.RunUntil(() => (near = StartedGame.All(game.Scene.StatesManager.GetUI("uiSearchFight")).OfType<FightEntryPreview>().FirstOrDefault()) != null
				&& StartedGame.All(near).OfType<AvatarDetails>().Count(a => a.Data != null) == 4, 15), "no four opponents:\n" + game.Exceptions);
			// the search tutorial's bubble first, as the player does
			FloatingSmartFace face;
			for (int i = 0; i < 5 && (face = StartedGame.All(game.Scene.StatesManager.GetUI("uiTuto")).OfType<FloatingSmartFace>().FirstOrDefault()) != null; i++, game.RunFor(0.5))
				game.TapOn(StartedGame.All(face).OfType<MobiBt>().First());
			List<float[]> row = StartedGame.All(near).OfType<AvatarDetails>().Select(box).ToList();
			row.Add(box(StartedGame.All(near).OfType<MobiBt>().Single()));
			for (int i = 1; i < row.Count; i++) Assert.True(row[i][0] >= row[i - 1][2], "slot " + i + " overlaps the one before");

			// without tickets the lucky bubble opens on "Buy more", whose close button leaves it
			int tickets = state.LotteryTickets;
			state.LotteryTickets = 0;
			Assert.True(game.SetState("luckybubble"));
			game.RunFor(1.5);
			PanelBuyMore panel = StartedGame.All(game.Scene.StatesManager.GetUI("uiLuckyBubble")).OfType<PanelBuyMore>().Single();
			MobiBt close = Enumerable.Range(0, panel.NumChildren).Select(panel.GetChildAt).OfType<MobiBt>().Single();
			box(close);
			game.TapOn(close);
			Assert.True(game.RunUntil(() => !game.Scene.StatesManager.IsRunning && game.Scene.StatesManager.CurrentState == "main", 10),
				"still on " + game.Scene.StatesManager.CurrentState);
			state.LotteryTickets = tickets;
		}
	}
}
