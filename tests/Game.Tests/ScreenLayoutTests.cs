/*
 * Drives the shared started game through the fight search, the lucky bubble, the Facebook connect
 * offer and the main-screen tour, and checks that what the player taps lies on the 640x960 screen
 * and where each step expects it. Positions come from GetRealScaledX and GetRealScaledY, measured
 * up from the bottom, and taps go through StartedGame.TapOn. The game is one process-wide fixture
 * shared by the Game collection, so the tests that change tickets, sign-in or the tutorial set
 * them back when they end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.luckybubble.panels;
using com.nordevo.project.phonefight.view.ui.mainface;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.searchfight;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.ui.topbar;

namespace Game.Tests
{
	/// <summary>Screens laid out from sprite-frame sizes keep what the player taps on the 640x960 screen.</summary>
	[Collection("Game")]
	public class ScreenLayoutTests
	{
		/// <summary>
		/// Shared by every test class in the Game collection, so a state left here is seen by the
		/// tests that run later.
		/// </summary>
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
			// The top bar's height is taken off the top of the screen: if HEIGHT were 100, a box
			// whose top goes above 860 would fail.
			Assert.True(b[0] >= 0 && b[1] >= 0 && b[2] <= 640 && b[3] <= 960 - TopBarUI.HEIGHT,
				d.GetType().Name + " off the screen: " + string.Join(", ", b));
			return b;
		}

		/// <summary>The search tutorial's bubbles first, as the player does.</summary>
		private void dismissSearchTutorial()
		{
			FloatingSmartFace face;
			// At most five rounds; each finds the first FloatingSmartFace in the tutorial UI, taps
			// its first button and runs half a second, and the loop stops as soon as none is left,
			// so a bubble that stays open cannot loop forever.
			for (int i = 0; i < 5 && (face = StartedGame.All(game.Scene.StatesManager.GetUI("uiTuto")).OfType<FloatingSmartFace>().FirstOrDefault()) != null; i++, game.RunFor(0.5))
				game.TapOn(StartedGame.All(face).OfType<MobiBt>().First());
		}

		[Fact]
		public void FightSearchOpponentsAndBuyMoreCloseLieOnTheScreen()
		{
			// the four nearby opponents side by side, then the row's "more" button
			Assert.True(game.SetState("searchfight"));
			FightEntryPreview near = null;
			// Waits until the preview exists and all four of its avatars have data, since the
			// slots fill in after the search; the preview is kept in near for the layout checks.
			Assert.True(game.RunUntil(() => (near = StartedGame.All(game.Scene.StatesManager.GetUI("uiSearchFight")).OfType<FightEntryPreview>().FirstOrDefault()) != null
				&& StartedGame.All(near).OfType<AvatarDetails>().Count(a => a.Data != null) == 4, 15), "no four opponents:\n" + game.Exceptions);
			dismissSearchTutorial();
			// box both collects each rectangle and asserts that it lies on the screen.
			List<float[]> row = StartedGame.All(near).OfType<AvatarDetails>().Select(box).ToList();
			row.Add(box(StartedGame.All(near).OfType<MobiBt>().Single()));
			// Each slot's left edge must be at or past the right edge of the slot before it, in
			// the depth-first order of All: edges that touch pass, and any overlap fails.
			for (int i = 1; i < row.Count; i++) Assert.True(row[i][0] >= row[i - 1][2], "slot " + i + " overlaps the one before");

			// without tickets the lucky bubble opens on "Buy more", whose close button leaves it
			int tickets = state.LotteryTickets;
			// With zero tickets the lucky bubble opens on the Buy more panel; the earlier count is
			// put back at the end.
			state.LotteryTickets = 0;
			Assert.True(game.SetState("luckybubble"));
			game.RunFor(1.5);
			PanelBuyMore panel = StartedGame.All(game.Scene.StatesManager.GetUI("uiLuckyBubble")).OfType<PanelBuyMore>().Single();
			// Only the panel's direct children are searched, so a MobiBt nested deeper is not
			// counted, and Single fails unless there is exactly one.
			MobiBt close = Enumerable.Range(0, panel.NumChildren).Select(panel.GetChildAt).OfType<MobiBt>().Single();
			box(close);
			game.TapOn(close);
			// The close button is expected to leave the lucky bubble for the main state.
			Assert.True(game.RunUntil(() => !game.Scene.StatesManager.IsRunning && game.Scene.StatesManager.CurrentState == "main", 10),
				"still on " + game.Scene.StatesManager.CurrentState);
			state.LotteryTickets = tickets;
		}

		[Fact]
		public void ATapOnTheFightSearchFacebookPanelOffersAConnectButtonOnScreenThatSignsIn()
		{
			UserModel user = game.Scene.UserModel;
			// The sign-in state at the start is kept so that the finally block can restore it for
			// the later tests.
			bool connected = user.SessionState == FbSessionState.FbSessionStateConnected;
			if (connected)
			{
				user.FbLogout();
				Assert.True(game.RunUntil(() => user.SessionState != FbSessionState.FbSessionStateConnected, 5));
			}
			try
			{
				Assert.True(game.SetState("searchfight"));
				FacebookEntry panel = null;
				// shown, and unlocked once the search is done
				Assert.True(game.RunUntil(() => (panel = StartedGame.All(game.Scene.StatesManager.GetUI("uiSearchFight")).OfType<FacebookEntry>().FirstOrDefault()) != null
					&& !StartedGame.All(panel).OfType<SimpleLockCover>().Any(), 15), "no Facebook panel");
				dismissSearchTutorial();
				// The tap goes on the panel's background, the area the player touches.
				game.TapOn(panel.bg);
				PopupMessageFacebookConnectFooterContent offer = null;
				Assert.True(game.RunUntil(() => (offer = StartedGame.All(game.Scene).OfType<PopupMessageFacebookConnectFooterContent>().FirstOrDefault()) != null, 5), "the panel's tap offered nothing");
				// Waits for any state change to finish, then one more second, before positions are
				// read.
				game.RunUntil(() => !game.Scene.StatesManager.IsRunning, 5);
				game.RunFor(1);
				// the button, its label and the "+2" bubble on the screen
				foreach (DisplayObject d in StartedGame.All(offer).Skip(1).Where(d => d.Width > 0))
				{
					float x = d.GetRealScaledX(game.Scene);
					// Skip(1) in the loop drops the offer itself and zero-width objects are left
					// out; each child left must fit across the screen's width.
					Assert.True(x >= 0 && x + d.Width <= UnityEngine.Screen.width, d.GetType().Name + " at x " + x + ".." + (x + d.Width));
				}
				// a tap on the button's middle signs in and closes the offer
				game.TapOn(StartedGame.All(offer).OfType<MobiBt>().Single());
				Assert.True(game.RunUntil(() => user.SessionState == FbSessionState.FbSessionStateConnected, 5), "not signed in");
				Assert.True(game.RunUntil(() => !StartedGame.All(game.Scene).OfType<PopupMessageFacebookConnectFooterContent>().Any(), 5), "the offer stayed open");
				Assert.True(game.SetState("main"));
			}
			finally
			{
				// signed in or out again for the other tests, as before
				if (connected && user.SessionState != FbSessionState.FbSessionStateConnected) game.Scene.DispatchNotif(new Notif("NTF_CMD_FB_TRY_LOGIN", true));
				// Started signed out but now signed in: it signs out, while the opposite case
				// above dispatches the login command.
				if (!connected && user.SessionState == FbSessionState.FbSessionStateConnected) user.FbLogout();
				// Waits up to five seconds for the sign-in state to match the one at the start.
				game.RunUntil(() => connected == (user.SessionState == FbSessionState.FbSessionStateConnected), 5);
			}
		}

		[Fact]
		public void TheMainTourRingsLieOnTheButtonsTheyName()
		{
			Assert.True(game.SetState("main"));
			MainFaceUI main = (MainFaceUI)game.Scene.StatesManager.GetUI("uiMainFace");
			MainBar bar = StartedGame.All(main).OfType<MainBar>().Single();
			// Starting the tour mission step by hand brings up the smart face and then a tutorial
			// ring for each button.
			main.SetMissionStep(new MissionStepNotif("tour", null, "Mission_P_Main"));
			// Finds the first visible object in the tutorial UI whose type name matches, so the
			// test names these types only as strings.
			Func<string, DisplayObject> inTuto = type => StartedGame.All(game.Scene.StatesManager.GetUI("uiTuto")).FirstOrDefault(d => d.GetType().Name == type && d.Visible);
			try
			{
				// the tour's first word, then a ring on each button in turn, the next one at each OK
				Assert.True(game.RunUntil(() => StartedGame.All(game.Scene.StatesManager.GetUI("uiSmartFace")).OfType<SmartFace>().Any(f => f.Visible && f.Scale == 1), 10));
				// The smart face's last button moves past the tour's first word.
				game.TapOn(StartedGame.All(game.Scene.StatesManager.GetUI("uiSmartFace")).OfType<MobiBt>().Last());
				// The rings are expected on care, fight, luck and shop, in that order, one more at
				// each OK.
				foreach (MainBarBt named in new[] { bar.btCare, bar.btFight, bar.btLuck, bar.btShop })
				{
					DisplayObject ring = null;
					Assert.True(game.RunUntil(() => (ring = inTuto("TutoFocusComponent")) != null && inTuto("FloatingSmartFace") != null, 10), "no ring");
					float x = ring.GetRealScaledX(game.Scene), y = ring.GetRealScaledY(game.Scene);
					float left = named.bt.GetRealScaledX(game.Scene), bottom = named.bt.GetRealScaledY(game.Scene);
					// The ring's origin must lie strictly inside the named button's rectangle.
					Assert.True(x > left && x < left + named.bt.Width && y > bottom && y < bottom + named.bt.Height,
						"ring at " + x + ", " + y + " off the button at " + left + ", " + bottom);
					game.TapOn(StartedGame.All(inTuto("FloatingSmartFace")).OfType<MobiBt>().First());
					game.RunFor(0.5);
				}
			}
			finally
			{
				((SmartFaceUI)game.Scene.StatesManager.GetUI("uiSmartFace")).CloseSmartFaceWithoutExitActions();
				game.Scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_CLEAR));
				game.Scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_UNLOCK_TOPBAR));
				game.Scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_UNLOCK_FOOTER));
			}
		}
	}
}
