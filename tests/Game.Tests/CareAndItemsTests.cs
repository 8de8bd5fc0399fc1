/*
 * Drives the running game the way a player would, through its care, profit, naming, skill point,
 * item and nearby-list screens. Each test opens a state by dispatching the set-state notif and
 * taps away any tutorial bubbles. It then finds the widget it needs by walking the display tree
 * from the scene and taps its centre. Finally it runs frames and checks both the model (MobiState
 * and the managers) and the labels on screen. Every class in the "Game" collection shares one
 * StartedGame, so values left by earlier tests carry over. For that reason the tests top up coins,
 * points or items rather than assume a fresh save, and each ends by asserting that game.Exceptions
 * is empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.actioncarelist;
using CareUIParam = com.nordevo.project.phonefight.view.ui.care.CareUIParam;
using com.nordevo.project.phonefight.view.ui.friendslist;
using com.nordevo.project.phonefight.view.ui.mainface;
using com.nordevo.project.phonefight.view.ui.mainface.profits;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.smartface;

namespace Game.Tests
{
	/// <summary>
	/// xUnit never runs classes of the same collection in parallel, and the StartedGame given to
	/// the constructor is that collection's shared fixture, so one scene lives across all these
	/// tests.
	/// </summary>
	[Collection("Game")]
	public class CareAndItemsTests
	{
		private readonly StartedGame game;

		public CareAndItemsTests(StartedGame game)
		{
			this.game = game;
			// xUnit builds a new instance for every test, so the log is cleared before each one.
			game.ClearLog();
		}

		/// <summary>
		/// Read through the scene on every access rather than cached in a field.
		/// </summary>
		private MobiState state { get { return game.Scene.MobiManager.MobiState; } }

		/// <summary>
		/// Pre-order walk: the object itself, then each child's whole subtree in child-index order.
		/// A non-Container yields only itself, and children are read lazily as the enumeration
		/// advances.
		/// </summary>
		private static IEnumerable<DisplayObject> all(DisplayObject d)
		{
			yield return d;
			Container c = d as Container;
			if (c == null) yield break;
			for (int i = 0; i < c.NumChildren; i++)
				foreach (DisplayObject x in all(c.GetChildAt(i))) yield return x;
		}

		/// <summary>Taps the middle of a display object, as a finger on the screen would.</summary>
		private void tapOn(DisplayObject d)
		{
			// Centre of the object in scene coordinates: its scene-relative origin plus half its
			// size.
			float x = d.GetRealScaledX(game.Scene) + d.Width / 2;
			float y = d.GetRealScaledY(game.Scene) + d.Height / 2;
			// Tap counts Y from the bottom of the screen, so the scene Y is flipped; with a
			// 960-pixel-high screen, a centre at y 100 is tapped at 860.
			game.Tap(x, UnityEngine.Screen.height - y);
		}

		/// <summary>Opens a state with the notif the UIs dispatch and waits for the expected one.</summary>
		private void open(string st, object param, string expect)
		{
			// Lets any running transition finish before the notif goes out; the result is ignored,
			// so the notif is still sent after the 10 if a transition is stuck.
			game.RunUntil(() => !game.Scene.StatesManager.IsRunning, 10);
			game.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", st, param));
			// The expected state can differ from the requested one: asking for "care" ends in
			// "actioncarelist".
			Assert.True(game.RunUntil(() => !game.Scene.StatesManager.IsRunning && game.Scene.StatesManager.CurrentState == expect, 15), "state " + expect + " did not open");
			// Extra time for the opening animations, so later finds see widgets at their final
			// places.
			game.RunFor(1.5);
		}

		/// <summary>Taps the OK of the tutorial speech bubbles still on screen, as the player would.</summary>
		private void dismissTuto()
		{
			// At most 8 bubbles. Each round rescans uiTuto for the first FloatingSmartFace and
			// taps its first visible MobiBt; it stops as soon as no bubble, or no visible button
			// in it, is left.
			for (int i = 0; i < 8; i++)
			{
				MobiBt ok = null;
				foreach (DisplayObject d in all(game.Scene.StatesManager.GetUI("uiTuto")))
					if (d is FloatingSmartFace)
					{
						ok = find<MobiBt>(d);
						break;
					}
				if (ok == null) return;
				tapOn(ok);
				game.RunFor(1);
			}
		}

		/// <summary>
		/// Returns the first object in pre-order that is a T, is on the scene, is visible up its
		/// whole parent chain and passes cond; it returns null when nothing matches.
		/// </summary>
		private T find<T>(DisplayObject root, Func<T, bool> cond = null) where T : DisplayObject
		{
			foreach (DisplayObject d in all(root))
			{
				T t = d as T;
				if (t != null && d.IsOnScene && visible(d) && (cond == null || cond(t))) return t;
			}
			return null;
		}

		private static bool visible(DisplayObject d)
		{
			// Climbs Parent until null, so a hidden ancestor hides the object even when its own
			// Visible is true.
			for (; d != null; d = d.Parent) if (!d.Visible) return false;
			return true;
		}

		[Fact]
		public void CarePriceTapPaysGivesXpAndStartsCountdown()
		{
			game.SetState("main"); // the care button is on main; the care list opens from there
			if (state.Level.IsByXpProgressForbidden) state.LevelProgress = 1f; // the tutorial's way out of level 1
			// Starts from zero so that after the purchase XP must equal exactly the action's
			// WonXP.
			state.XP = 0;
			// Math.Max keeps a larger balance and only raises a smaller one to 1000.
			state.WeakCurrency = Math.Max(state.WeakCurrency, 1000);
			CareActionsManager care = game.Scene.CareActionsManager;
			open("care", new CareUIParam(), "actioncarelist");
			dismissTuto();
			// a coin-priced action that is not counting down, its buy button on the screen (FEEDING
			// first), whatever ran before
			ActionCareItem item = null;
			// FEEDING is the tab shown when the list opens, so only the other needs tap their tab
			// button first.
			foreach (CareNeed.Type need in new[] { CareNeed.Type.FEEDING, CareNeed.Type.AFFECTION, CareNeed.Type.FUN })
			{
				if (need != CareNeed.Type.FEEDING)
				{
					tapOn(find<ActionCareNeedBt>(game.Scene, b => b.need == need).bt);
					game.RunFor(1);
				}
				// Wanted: an unlocked action that is not cooling down, priced as a negative
				// GainLoss on coins, whose buy button lies fully inside the screen's height.
				item = find<ActionCareItem>(game.Scene, i => !i.action.IsLocked && care.IsCareActionAvailable(i.action.ID) && i.action.Price is GainLoss
					&& ((GainLoss)i.action.Price).TargetPropId == "state.WeakCurrency" && ((GainLoss)i.action.Price).GainValueToInt < 0
					&& i.bgBuy.GetRealScaledY(game.Scene) >= 0 && i.bgBuy.GetRealScaledY(game.Scene) + i.bgBuy.Height <= Screen.height);
				if (item != null) break;
			}
			Assert.NotNull(item);
			CareActionDto a = item.action;
			int coins = state.WeakCurrency;
			// The price value is negative, so adding it subtracts the cost; for example 1000
			// coins, a price of -30 and one launch gain of 5 give 975.
			int expected = coins + ((GainLoss)a.Price).GainValueToInt;
			foreach (GainLoss g in a.GainsLaunch) expected += g.GainValueToInt;

			tapOn(item.bgBuy);
			game.RunFor(1);

			// Checks that the tap cost coins overall, not just that the sum matches.
			Assert.True(state.WeakCurrency < coins);
			Assert.Equal(expected, state.WeakCurrency);
			Assert.Equal(a.WonXP, state.XP);
			// Once bought, the action is unavailable until its countdown ends, and the timer then
			// shows hours, minutes and seconds as two digits each.
			Assert.False(care.IsCareActionAvailable(a.ID));
			Assert.Matches(@"^\d\d : \d\d : \d\d$", item.timer.Text);
			Assert.Equal("", game.Exceptions);
		}

		/// <summary>Main with its profit panel: a 25-coin gain stacked under cumulId, and its row once shown.</summary>
		private Profit stackProfitRow(string cumulId, out MainFaceUI face, out CollectableGain cg)
		{
			open("main", null, "main");
			MainFaceUI mainFace = (MainFaceUI)game.Scene.StatesManager.GetUI("uiMainFace");
			face = mainFace;
			// Without the panel there is no row to tap. The two private methods are invoked by
			// reflection, init first and then open.
			if (find<MainProfitDisplayer>(face) == null)
			{
				// During the tutorial the panel comes with the main tour (pm_init); build it the same way.
				invoke(face, "initProfitDisplayer");
				invoke(face, "openProfitDisplayer");
			}
			dismissTuto();
			CollectableGain gain = new CollectableGain();
			gain.Gain = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, 25);
			gain.SourceLabel = "Snack";
			gain.CumulId = cumulId;
			cg = gain;
			// A 25-coin gain stacked into the field; the 2.5 gives the panel time to show its row.
			game.Scene.GainsFieldManager.StackGain(gain);
			game.RunFor(2.5);
			// Matches the very gain object by reference, skipping rows already validated.
			Profit row = find<Profit>(mainFace, p => p.Gain == gain && !p.Validated);
			Assert.NotNull(row);
			return row;
		}

		[Fact]
		public void TappingAProfitRowCollectsIt()
		{
			MainFaceUI face;
			CollectableGain cg;
			Profit row = stackProfitRow("CareActionGainsEnd_test", out face, out cg);
			int coins = state.WeakCurrency;

			// The row's centre must lie within the screen width, or a real finger could not reach
			// it.
			Assert.InRange(row.bg.GetRealScaledX(game.Scene) + row.bg.Width / 2, 0, Screen.width); // a place the player can touch
			tapOn(row.bg);
			game.RunFor(1.5);

			// The coins go up by exactly the 25 from the gain.
			Assert.Equal(coins + cg.Gain.GainValueToInt, state.WeakCurrency);
			// Collecting removes the gain from the field and leaves no unvalidated row for it.
			Assert.DoesNotContain(cg, game.Scene.GainsFieldManager.GetAllGains());
			Assert.Null(find<Profit>(face, p => p.Gain == cg && !p.Validated));
			Assert.Equal("", game.Exceptions);
		}

		[Fact]
		public void ASecondTapOnAClosingProfitRowCollectsNothingMore()
		{
			MainFaceUI face;
			CollectableGain cg;
			Profit row = stackProfitRow("CareActionGainsEnd_test2", out face, out cg);
			int coins = state.WeakCurrency;

			// a quick double tap near the row's left end, still under the finger as the row slides out
			float x = row.bg.GetRealScaledX(game.Scene) + row.bg.Width / 10;
			float y = row.bg.GetRealScaledY(game.Scene) + row.bg.Height / 2;
			for (int i = 0; i < 2; i++)
			{
				// Two press-and-release pairs 0.02 apart, so the second lands while the first
				// tap's row is still leaving.
				Input.SimulatePress(x, y);
				game.RunFor(0.02);
				Input.SimulateRelease(x, y);
				game.RunFor(0.02);
			}
			game.RunFor(1.5);

			// Only +25: the second tap must not collect the same gain again.
			Assert.Equal(coins + cg.Gain.GainValueToInt, state.WeakCurrency);
			Assert.Equal("", game.Exceptions);
		}

		[Fact]
		public void ARestoredGainKeepsItsCareBonus()
		{
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			// Builds the hashtable form of a stored gain: a 50-coin addition plus the multiplier
			// saved with it.
			ht["gain"] = new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, true, 50).ToHashtable();
			ht["careBonusMultiplier"] = 2; // a gain already multiplied before it was saved
			CollectableGain cg = new CollectableGain(ht);
			// With a multiplier of 2 already applied, the value must stay 50 rather than become
			// 100.
			cg.CheckCareBonus();
			Assert.Equal(50, cg.Gain.GainValueToInt);
		}

		private static void invoke(object o, string method)
		{
			// Private instance methods with no parameters only; if GetMethod finds none it returns
			// null and the Invoke call throws.
			o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null);
		}

		[Fact]
		public void NameBarRenamesThePet()
		{
			open("care", new CareUIParam(), "actioncarelist");
			dismissTuto();
			ActionCareListNameModul bar = find<ActionCareListNameModul>(game.Scene);
			// The tick count modulo 1000 gives a name from Rex0 to Rex999, so it usually differs
			// from the one left by an earlier run.
			string name = "Rex" + DateTime.UtcNow.Ticks % 1000;

			tapOn(bar.txt);
			game.RunFor(0.3);
			// The tap on the name text has to bring up the on-screen keyboard before anything can
			// be typed.
			Assert.True(iPhoneKeyboard.visible, "no keyboard opened");
			iPhoneKeyboard.Current.Type(name);
			game.RunFor(0.5);

			// The typed name must reach both the pet's stored data and the bar's label.
			Assert.Equal(name, game.Scene.MobiManager.Dto.Name);
			Assert.Equal(name, bar.txt.Text);
			Assert.Equal("", game.Exceptions);
		}

		[Fact]
		public void PlusOnPowerSpendsASkillPoint()
		{
			// At least one point is needed for the plus button to spend.
			if (state.SkillPoints < 1) state.SkillPoints = 1;
			PopupParam pp = new PopupParam();
			pp.AfterCloseStateId = "searchfight";
			open("popupskillpoints", pp, "popupskillpoints");
			dismissTuto();
			// The plus button of the power skill, chosen by its skill id.
			SkillPointsBt power = find<SkillPointsBt>(game.Scene, b => b.skillID == "state.RealPower");
			int pow = state.RealPower, points = state.SkillPoints;

			tapOn(power.bt);
			game.RunFor(0.5);

			Assert.Equal(pow + 1, state.RealPower);
			Assert.Equal(points - 1, state.SkillPoints);
			// The button's counter label shows the new power value.
			Assert.Equal((pow + 1).ToString(), power.count.Text);
			Assert.Equal("", game.Exceptions);
		}

		[Fact]
		public void TappingAnOwnedItemEquipsIt()
		{
			// Grants non-gold items through the same ASSIGNMENT gain the game uses, until
			// OwnedItems holds 5. The count is re-read for every item, so granting stops there.
			foreach (List<ItemDto> family in game.Scene.ItemsManager.GetSortedFamilies())
				foreach (ItemDto it in family)
					if (state.OwnedItems.Count < 5 && !it.IsGold && !it.IsOwned)
						new GainLoss("item." + it.Id + ".IsOwned", GainLossOperation.ASSIGNMENT, false, true).Execute(null);
			// Nothing starts equipped, so the IsEquipedWith check below can only pass because of
			// the tap.
			foreach (string id in state.EquipedItemIds) state.UnEquipItem(id);
			open("listobjects", null, "listobjects");
			dismissTuto();
			game.RunFor(0.5);
			// The first displayer whose ok button is showing.
			ItemDisplayer owned = find<ItemDisplayer>(game.Scene, d => d.IsOk && d.btOk.IsOnScene);
			Assert.NotNull(owned);
			string id0 = owned.ItemID;

			tapOn(owned.btOk);
			game.RunFor(0.5);

			Assert.True(state.IsEquipedWith(id0));
			Assert.Equal("", game.Exceptions);
		}

		[Fact]
		public void NearbyListShowsDistances()
		{
			// The list of players nearby, the type that shows distances.
			MobisListUIParam mp = new MobisListUIParam();
			mp.Type = MobisListUIParam.MobisListType.NEAR;
			open("mobislist", mp, "mobislist");
			MessagePopup ask = find<MessagePopup>(game.Scene);
			if (ask != null) tapOn(ask.actionBt); // the pre-prompt before the device's location prompt
			// Waits up to 10 for a row whose text reads "500 m".
			Assert.True(game.RunUntil(() => find<MobisListEntryMobiInfoDisplayer>(game.Scene, d => d.tf.Text == "500 m") != null, 10), "no distance shown");
			// Other rows show the player's level.
			Assert.NotNull(find<MobisListEntryMobiInfoDisplayer>(game.Scene, d => d.tf.Text.StartsWith("Level ")));
			Assert.Equal("", game.Exceptions);
		}
	}
}
