/*
 * Checks that every string constant in States can be reached from MAIN by a SetStateNotif and
 * opens the UIs the config lists for it. The notifications are driven on the shared StartedGame
 * fixture while Console.Error is captured, so each state's error lines can be scanned. Failures
 * are collected across all states and reported in one assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.afterfight;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.ui.smartface;

namespace Game.Tests
{
	/// <summary>
	/// The StartedGame fixture comes from the "Game" collection, so its scene and state carry over
	/// between tests of that collection.
	/// </summary>
	[Collection("Game")]
	public class StatesTests
	{
		private readonly StartedGame game;

		public StatesTests(StartedGame game) { this.game = game; }

		[Fact]
		public void EveryStateOfStatesOpensTheUisItsConfigNames()
		{
			// IsLiteral keeps only const fields, so static readonly fields of States are not
			// tested.
			List<string> states = typeof(States).GetFields(BindingFlags.Public | BindingFlags.Static)
				.Where(f => f.IsLiteral).Select(f => (string)f.GetRawConstantValue()).ToList();

			List<string> failures = new List<string>();
			TextWriter fixtureErrors = Console.Error;
			StringWriter log = new StringWriter();
			// Error output is redirected so lines logged while a state opens can be matched below;
			// the finally block always restores it.
			Console.SetError(log);
			try
			{
				foreach (string state in states)
				{
					// Each state starts from MAIN, and the log is cleared so that errors are
					// charged to the state that caused them.
					game.SetState(States.MAIN);
					log.GetStringBuilder().Clear();
					// the game always opens these two with a parameter; "care" is opened as the care action list
					object param = state == States.SMART_FACE ? smartFaceParam() : state == States.AFTER_FIGHT ? afterFightParam() : null;
					string expected = state == States.CARE ? States.ACTION_CARE_LIST : state;

					game.Scene.DispatchNotif(new SetStateNotif(SetStateNotif.NTF_CMD_SET_STATE, state, param));
					// opened is false when RunUntil gives up while the manager is still running or
					// sits in another state.
					bool opened = game.RunUntil(() => !game.Scene.StatesManager.IsRunning && game.Scene.StatesManager.CurrentState == expected, 10);
					game.RunFor(0.3); // the first animations
					List<string> uis = game.Scene.StatesManager.GetOpenedUIsNames();
					List<string> missing = game.Scene.Config.GetStateUisToOpen(expected, true)
						.Where(ui => !uis.Contains(ui) || !game.Scene.StatesManager.GetUI(ui).Opened).ToList();
					string[] lines = log.ToString().Split('\n');
					// The line after an "EXCEPTION:" line is kept too, so the message that follows
					// the marker appears in the report.
					List<string> errors = lines.Where((l, i) => l.StartsWith("EXCEPTION:") || (i > 0 && lines[i - 1].StartsWith("EXCEPTION:"))
						|| l.Contains("n'a pas été trouvé") || l.Contains("AssetsManager ::") || l.Contains("Impossible d'instancier")).ToList();
					if (!opened || missing.Count > 0 || errors.Count > 0)
					{
						failures.Add(state + ": current " + game.Scene.StatesManager.CurrentState + ", not opened: " + string.Join(",", missing)
							+ "\n  " + string.Join("\n  ", errors));
					}
					// If a transition never finished, later states would be queued behind it, so
					// the loop stops here.
					if (game.Scene.StatesManager.IsRunning) break; // stuck: the next states cannot open
				}
			}
			finally
			{
				Console.SetError(fixtureErrors);
				// The captured log is written back to the real error stream so it stays visible in
				// the test output.
				fixtureErrors.Write(log.ToString());
			}
			Assert.True(failures.Count == 0, string.Join("\n", failures));
		}

		private static SmartFaceParam smartFaceParam()
		{
			SmartFaceParam p = new SmartFaceParam();
			p.Message = "hello";
			return p;
		}

		// What FightUI hands on to the after-fight screen: a fight launched at the server and the opponent's details.
		private AfterFightUIParam afterFightParam()
		{
			FightsManager fights = game.Scene.FightsManager;
			// Action energy is set to its maximum before the fight is launched.
			game.Scene.MobiManager.MobiState.ActionNRJ = game.Scene.MobiManager.MobiState.ActionNRJMax;
			Fight fight = null;
			NotifHandler onResult = n => fight = ((FightNotif)n).Fight;
			// The listener is added before LaunchFight so that the result notification is not
			// missed.
			fights.AddNotifListener(FightsManager.ON_LAUNCH_FIGHT_RESULT, onResult);
			Assert.True(fights.LaunchFight("bot-1-1", false));
			Assert.True(game.RunUntil(() => fight != null, 10), "no fight result");
			fights.RemoveNotifListener(FightsManager.ON_LAUNCH_FIGHT_RESULT, onResult);
			fights.CollectFightGainsSingle(fight);

			DistantMobiDescription opponent = null;
			// GetMobiDetails is polled until the opponent's details arrive.
			Assert.True(game.RunUntil(() => (opponent = game.Scene.MobiManager.GetMobiDetails(fight.OpponentMID, true)) != null, 10), "no opponent details");

			FightUIParam fightParam = new FightUIParam();
			fightParam.OpponentID = fight.OpponentMID;
			AfterFightUIParam param = new AfterFightUIParam();
			param.Fight = fight;
			param.FightUIParam = fightParam;
			param.OpponentDescription = opponent;
			return param;
		}
	}
}
