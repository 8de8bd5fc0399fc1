using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.searchfight;
using com.nordevo.project.phonefight.view.ui.smartface;

namespace Game.Tests
{
	/// <summary>Searching an opponent, running a fight and the after-fight gains, against the game-server stand-in.</summary>
	[Collection("Game")]
	public class FightTests
	{
		private readonly StartedGame game;

		public FightTests(StartedGame game)
		{
			this.game = game;
			// After the tutorial a server fight ends on the gains popup (during it, on the main screen).
			game.EndTutorialMissions();
			state.ActionNRJ = state.ActionNRJMax; // a fight costs one energy
			game.ClearLog();
		}

		private MobiState state { get { return game.Scene.MobiManager.MobiState; } }

		private static IEnumerable<DisplayObject> all(DisplayObject root) { return StartedGame.All(root); }

		private void tapOn(DisplayObject d) { game.TapOn(d); }

		/// <summary>Taps the OK of the tutorial bubbles on screen, as the player would.</summary>
		private void dismissTuto()
		{
			for (int i = 0; i < 5; i++)
			{
				FloatingSmartFace face = all(game.Scene.StatesManager.GetUI("uiTuto")).OfType<FloatingSmartFace>().FirstOrDefault();
				if (face == null) return;
				tapOn(all(face).OfType<MobiBt>().First());
				game.RunFor(0.5);
			}
		}

		private List<AvatarDetails> listedOpponents()
		{
			// the first row is the nearby one
			FightEntryPreview near = all(game.Scene.StatesManager.GetUI("uiSearchFight")).OfType<FightEntryPreview>().First();
			return all(near).OfType<AvatarDetails>().Where(a => a.Data != null).ToList();
		}

		private static string tree()
		{
			System.IO.StringWriter w = new System.IO.StringWriter();
			Player.DisplayTree.Print(w);
			return w.ToString();
		}

		[Fact]
		public void SearchListsServerOpponentsAndTheTappedOneIsFought()
		{
			int nrj = state.ActionNRJ;
			Assert.True(game.SetState("searchfight"));
			Assert.True(game.RunUntil(() => listedOpponents().Count > 0, 15), "no opponent listed:\n" + game.Exceptions);
			dismissTuto();

			// the nearby row holds the mobis the server classified as nearby, with their details
			List<AvatarDetails> listed = listedOpponents();
			List<string> nearby = game.Scene.MobiManager.GetClassifiedMobisIDs(false)[MobiManager.MobiClassif.Geo];
			Assert.Equal(nearby, listed.Select(a => a.Data.MobiDto.MobiID).ToList());
			Assert.All(listed, a => Assert.True(a.Data.IsFullyQualified && !string.IsNullOrEmpty(a.Data.MobiDto.Name)));

			AvatarDetails first = listed[0];
			string opponent = first.Data.MobiDto.MobiID;
			tapOn(all(first).OfType<BtColor>().First());
			Assert.True(game.RunUntil(() => game.Scene.FightsManager.SelectedFight != null
				&& game.Scene.FightsManager.SelectedFight.OpponentMID == opponent, 20), "the fight did not start, state " + game.Scene.StatesManager.CurrentState + ":\n" + game.Exceptions + tree());
			Assert.Equal("fight", game.Scene.StatesManager.CurrentState);
			Assert.Equal(nrj - 1, state.ActionNRJ);

			Fight fight = game.Scene.FightsManager.SelectedFight;
			// played to its end, the fight hands over to the gains popup
			Assert.True(game.RunUntil(() => game.Scene.StatesManager.CurrentState == "popupgains", 90), "the fight did not end:\n" + game.Exceptions);
			Assert.False(fight.HasNextRound(), "rounds left unplayed");
			Assert.Equal("", game.Exceptions);
		}

		[Fact]
		public void ARetryAfterALoadErrorListsTheNearbyOpponentsAgain()
		{
			Assert.True(game.SetState("searchfight"));
			Assert.True(game.RunUntil(() => listedOpponents().Count > 0, 15), "no opponent listed:\n" + game.Exceptions);
			dismissTuto();

			// the server stops answering while the list is reloaded: the retry panel shows
			SearchFightRetryPanel panel = null;
			game.Server.Answering = false;
			try
			{
				game.Scene.MobiManager.GetClassifiedMobisIDs(true);
				Assert.True(game.RunUntil(() => (panel = all(game.Scene.StatesManager.GetUI("uiSearchFight")).OfType<SearchFightRetryPanel>().FirstOrDefault()) != null, 20), "no retry panel");
			}
			finally
			{
				game.Server.Answering = true;
			}

			// back: the error message is closed, then a tap on retry loads the nearby row again
			game.RunUntil(() => all(game.Scene).OfType<MessagePopup>().Any(), 5); // none when the error is not relayed
			for (int i = 0; i < 3 && all(game.Scene).OfType<MessagePopup>().Any(); i++)
			{
				game.RunFor(1);
				tapOn(all(game.Scene.StatesManager.GetUI("uiPopupMessage")).OfType<MobiBt>().Last()); // its close button
				game.RunUntil(() => !all(game.Scene).OfType<MessagePopup>().Any(), 3);
			}
			Assert.False(all(game.Scene).OfType<MessagePopup>().Any(), "the error message stayed\n" + tree());
			game.ClearLog();
			tapOn(panel.bt);
			Assert.True(game.RunUntil(() => panel.Parent == null && listedOpponents().Count > 0, 20), "no opponent listed again:\n" + game.Exceptions);
			game.RunFor(5); // the ids, then the details, come back
			Assert.Equal("", game.Exceptions);
			Assert.True(game.SetState("main"));
		}

		[Fact]
		public void WonFightGainsAreCollectedThenAfterFightOpens()
		{
			// a rested pet (its care counts) strong enough to win in one blow
			CareActionsManager care = game.Scene.CareActionsManager;
			if (care.CurrentCareRatio <= 0) care.RegisterCareAction(care.GetInGameActionDto(CareActionDto.InGameCareActionType.Sleep));
			Assert.True(care.CurrentCareRatio > 0);
			state.RealPower = state.RealAgility = state.RealResistance = state.RealIntelligence = 100;
			int coins = state.WeakCurrency;
			int xp = state.XP;
			int level = state.LevelIndex;
			bool xpCounts = !state.Level.IsByXpProgressForbidden; // level 1 grows by the tutorial only

			// what an opponent avatar dispatches (search, mobis list, after-fight "refight")
			FightUIParam p = new FightUIParam();
			p.OpponentID = "rival";
			game.RunUntil(() => !game.Scene.StatesManager.IsRunning, 10);
			game.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "fight", p));
			Func<FightGainsDisplayer> gainsPopup = () => all(game.Scene.StatesManager.GetUI("uiPopupGains")).OfType<FightGainsDisplayer>().FirstOrDefault();
			Assert.True(game.RunUntil(() => gainsPopup() != null && !game.Scene.StatesManager.IsRunning, 60), "no fight gains popup:\n" + game.Exceptions + tree());
			Fight fight = game.Scene.FightsManager.SelectedFight;
			Assert.Equal(p.OpponentID, fight.OpponentMID);
			Assert.True(fight.IsWon);

			// the fight's gains were applied when the popup opened
			int fightCoins = fight.Gains.Where(g => g.TargetPropId == "state.WeakCurrency").Sum(g => g.GainValueToInt);
			Assert.True(fightCoins > 0 && fight.Gains.Any(g => g.TargetPropId == "state.XP"));
			Assert.True(state.WeakCurrency >= coins + fightCoins, "coins " + coins + " -> " + state.WeakCurrency);
			if (xpCounts) Assert.True(state.XP != xp || state.LevelIndex > level, "no XP gained");

			// "Collect" goes on to the after-fight screen
			game.RunFor(2.5); // the button fades in
			tapOn(all(gainsPopup()).OfType<MobiBt>().First());
			// (a level-up popup may open over it)
			Assert.True(game.RunUntil(() => game.Scene.StatesManager.GetOpenedUIsNames().Contains("uiAfterFight") && gainsPopup() == null, 15),
				"no after-fight screen, state " + game.Scene.StatesManager.CurrentState + tree());
			Assert.Equal("", game.Exceptions);
		}
	}
}
