/*
 * Plays the game's extra screens on the shared running game. Helpers walk the display tree to find
 * widgets, tap them in screen coordinates, drag pages and close message popups left behind. Native
 * phone events are faked by sending JSON to the NativeBridge object. StartedGame.CallsToPhone
 * collects the calls the game makes to the phone while a given action runs, and the tests search
 * those calls as strings. Tests also set stored prefs and server settings; closeMessages at the
 * start of most tests clears popups an earlier test left open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.footer.impl;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.luckybubble;
using com.nordevo.project.phonefight.view.ui.luckybubble.game;
using com.nordevo.project.phonefight.view.ui.luckybubble.panels;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.settings;
using com.nordevo.project.phonefight.view.ui.shop;
using com.nordevo.project.phonefight.view.ui.shop.list;
using com.nordevo.project.phonefight.view.ui.shop.list.elements;
using com.nordevo.project.phonefight.view.ui.skins.list;
using com.nordevo.project.phonefight.view.ui.skins.menu;
using com.nordevo.project.phonefight.view.ui.topbar;

namespace Game.Tests
{
	/// <summary>
	/// Shop, top-ups, video rewards, skins, lucky bubble, daily reward, settings, Facebook, web pages
	/// and push notifications, driven by taps on the real buttons and by the phone's native calls.
	/// </summary>
	[Collection("Game")]
	public class ShopAndExtrasTests
	{
		private readonly StartedGame game;

		public ShopAndExtrasTests(StartedGame game)
		{
			this.game = game;
		}

		/// <summary>
		/// The pet's live state, read through the scene each time.
		/// </summary>
		private MobiState mobi { get { return game.Scene.MobiManager.MobiState; } }

		/// <summary>
		/// Name of the current game state, such as "main" or "shop".
		/// </summary>
		private string state { get { return game.Scene.StatesManager.CurrentState; } }

		/// <summary>
		/// Pre-order walk of an object and every descendant, children in index order.
		/// </summary>
		private static IEnumerable<DisplayObject> all(DisplayObject d)
		{
			yield return d;
			Container c = d as Container;
			if (c == null) yield break;
			for (int i = 0; i < c.NumChildren; i++)
			{
				foreach (DisplayObject x in all(c.GetChildAt(i))) yield return x;
			}
		}

		private T find<T>(Func<T, bool> cond = null) where T : DisplayObject
		{
			// Unlike a visibility-checked lookup, this takes the first match in pre-order from the
			// scene root, whether shown or not, and returns null when none matches.
			return all(game.Scene).OfType<T>().FirstOrDefault(x => cond == null || cond(x));
		}

		private static MobiBt buttonIn(DisplayObject d)
		{
			// First button in the subtree; First throws if there is none.
			return all(d).OfType<MobiBt>().First();
		}

		/// <summary>Taps the middle of a display object (the scene's Y goes up, the screen's down).</summary>
		private void tapOn(DisplayObject d)
		{
			// the middle of the object, else its origin (centred content), where it is the top-most
			float x0 = d.GetRealScaledX(game.Scene) * game.Scene.ScaleX, y0 = d.GetRealScaledY(game.Scene) * game.Scene.ScaleY;
			float x = x0 + d.Width / 2f, y = y0 + d.Height / 2f;
			List<DisplayObject> under = com.nordevo.fw.unity.model.InteractiveManager.Instance.GetObjectsUnder(x, y);
			// The hit test lists objects under the point, topmost first. If that top object is
			// neither d nor inside d, the tap moves to d's origin.
			if (under.Count == 0 || !all(d).Contains(under[0])) { x = x0; y = y0; }
			// Input counts from the bottom, so the Y is flipped.
			game.Tap(x, Screen.height - y);
		}

		/// <summary>Closes the message popups left open (their close button, not their action).</summary>
		private void closeMessages()
		{
			PopupMessageUI ui = find<PopupMessageUI>();
			// At most 5 rounds, and it stops once the popup UI is empty.
			for (int i = 0; i < 5 && ui != null && !ui.IsEmpty; i++)
			{
				// Buttons inside the message popups are the actions; they are excluded so only the
				// close button is tapped.
				List<MobiBt> inMessages = all(ui).OfType<MessagePopup>().SelectMany(m => all(m)).OfType<MobiBt>().ToList();
				MobiBt close = all(ui).OfType<MobiBt>().LastOrDefault(b => !inMessages.Contains(b));
				if (close == null) return;
				tapOn(close);
				game.RunFor(0.7);
			}
		}

		/// <summary>Drags the page up until the object shows above the footer.</summary>
		private void scrollTo(DisplayObject d)
		{
			// Up to 20 drags, while the object's Y stays below 150.
			for (int i = 0; i < 20 && d.GetRealScaledY(game.Scene) < 150; i++)
			{
				// a finger from 700 px to 300 px from the top (Input counts from the bottom)
				Input.SimulatePress(320, Screen.height - 700);
				game.RunFor(0.05);
				for (int k = 1; k <= 10; k++)
				{
					// Ten steps of 40 pixels move the finger 400 pixels up the screen, from 700 to
					// 300 from the top.
					Input.SimulateMove(320, Screen.height - 700 + 40 * k);
					game.RunFor(0.03);
				}
				Input.SimulateRelease(320, Screen.height - 300);
				game.RunFor(0.5);
			}
		}

		/// <summary>The phone sends a native event to the game.</summary>
		private static void fromPhone(string type, string param)
		{
			// The param is inserted as raw JSON, so callers pass an object literal such as "{}".
			GameObject.Find("NativeBridge").SendMessage("NativeCall", "{\"type\":\"" + type + "\",\"scene\":\"MainScene\",\"param\":" + param + "}");
		}

		/// <summary>The phone sends the game to the background.</summary>
		private void leave()
		{
			// The two events a phone reports when an app goes to the background, in the order they
			// come.
			fromPhone("onAppWillResignActive", "{}");
			fromPhone("onAppDidEnterBackground", "{}");
			game.RunFor(0.5);
		}

		/// <summary>The player opens the game again.</summary>
		private void comeBack()
		{
			// The matching pair for coming back, again in order.
			fromPhone("onAppWillEnterForeground", "{}");
			fromPhone("onAppDidBecomeActive", "{}");
			game.RunFor(0.5);
		}

		private static int coinsPrice(IShopItem item)
		{
			GainLoss price = item.Price as GainLoss;
			// Positive coin cost, or -1 when the price is not a GainLoss on coins; a price value
			// of -120 gives 120.
			return price != null && price.TargetPropId == "state.WeakCurrency" ? -price.GainValueToInt : -1;
		}

		[Fact]
		public void BuyingAShopItemTakesItsPriceAndOwnsIt()
		{
			closeMessages();
			ShopManager shop = game.Scene.ShopManager;
			// The first best item costing coins whose category is shown in the shop, so its row
			// can be reached.
			IShopItem item = shop.GetItems(ShopManager.Filter.FOR_BEST).First(i => coinsPrice(i) > 0 && shop.GetAllShopCategsVisibleInShop().Any(c => c.Id == i.CategoryId));
			// Tops up to the price plus 100 only when the balance is short.
			if (mobi.WeakCurrency < coinsPrice(item)) mobi.WeakCurrency = coinsPrice(item) + 100;
			ShopUIParam param = new ShopUIParam();
			param.ShopCategId = item.CategoryId;
			Assert.True(game.SetState("shop", param));
			game.RunFor(1);
			int coins = mobi.WeakCurrency;

			// The row whose texts include the item's name.
			ShopListItem row = find<ShopListItem>(r => all(r).OfType<TextField>().Any(t => t.Text == item.Name));
			tapOn(all(row).OfType<PriceInfos>().First().Bg);
			game.RunFor(1);
			// A direct purchase buys at once; any other item first opens its details popup.
			if (!item.IsDirectPurchase)
			{
				// the item's details, then their buy button
				Assert.Equal("popupbuydetails", state);
				tapOn(find<ItemDetails>().buyBt.bar);
				game.RunFor(1);
			}

			Assert.Equal(coins - coinsPrice(item), mobi.WeakCurrency);
			Assert.True(item.IsOwned);
			Assert.Contains(item.Id, mobi.OwnedItems);
			// Once owned, the row no longer shows a price.
			Assert.Empty(all(row).OfType<PriceInfos>());
		}

		[Fact]
		public void TheEnergyGaugeOpensTheTopUpThatRefillsEnergy()
		{
			closeMessages();
			Assert.True(game.SetState("main"));
			// Two below the maximum, so there is something to refill.
			mobi.ActionNRJ = mobi.ActionNRJMax - 2;
			if (mobi.StrongCurrency < 5) mobi.StrongCurrency = 5;
			int sims = mobi.StrongCurrency;
			// a tutorial step left unfinished by another test may have covered the top bar
			game.Scene.DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_UNLOCK_TOPBAR));
			game.RunFor(0.5);

			tapOn(find<TopBarButtonNrj>().bt);
			// The gauge opens the top-up popup; the test waits until its transition has ended.
			Assert.True(game.RunUntil(() => state == "popupnec" && !game.Scene.StatesManager.IsRunning, 5));
			NECBuyBt buy = find<NECDetails>().buyBt;
			// The pack's price is negative on the strong currency, so negating it gives the cost.
			int price = -((GainLoss)buy.pack.Price).GainValueToInt;
			tapOn(buy.bt);
			game.RunFor(1);

			// Energy is full, the cost is paid and the popup has closed.
			Assert.Equal(mobi.ActionNRJMax, mobi.ActionNRJ);
			Assert.Equal(sims - price, mobi.StrongCurrency);
			Assert.NotEqual("popupnec", state);
		}

		[Fact]
		public void WatchingAVideoFromTheFooterGivesSimsAndARewardPopup()
		{
			closeMessages();
			Assert.True(game.SetState("main"));
			int sims = mobi.StrongCurrency;
			FooterDataWatchVideoWinSims footer = new FooterDataWatchVideoWinSims();

			// what the footer's button sends
			game.Scene.DispatchNotif(footer.ActionNotif);
			// Waits up to 5 for the reward to land.
			Assert.True(game.RunUntil(() => mobi.StrongCurrency != sims, 5));
			game.RunFor(0.5);

			Assert.Equal(sims + footer.ValueToWin, mobi.StrongCurrency);
			// A reward popup is left on screen; it is closed afterwards.
			Assert.False(find<PopupMessageUI>().IsEmpty);
			closeMessages();
		}

		[Fact]
		public void AVideoWhoseProvidersShareAPriorityScoreOffersBoth()
		{
			closeMessages();
			Assert.True(game.SetState("main"));
			int sims = mobi.StrongCurrency;
			GameSettings settings = game.Scene.DbManager.GameSettings;
			// The old values are kept, and the finally block puts them back whatever happens.
			object adcolony = settings.Get("VideoRevenueTypes_PriorityScore_adcolony"), flurry = settings.Get("VideoRevenueTypes_PriorityScore_flurry");
			// the server gives two video providers the same score
			settings.Update("VideoRevenueTypes_PriorityScore_adcolony", 10.0);
			settings.Update("VideoRevenueTypes_PriorityScore_flurry", 10.0);
			try
			{
				FooterDataWatchVideoWinSims footer = new FooterDataWatchVideoWinSims();
				string video = StartedGame.CallsToPhone(() =>
				{
					game.Scene.DispatchNotif(footer.ActionNotif);
					Assert.True(game.RunUntil(() => mobi.StrongCurrency != sims, 5), game.Exceptions);
				}).First(c => c.Contains("\"WatchVideo\""));
				// Cuts from the "sortedRevenueTypes" key to the first ']', which is that JSON
				// array.
				string types = video.Substring(video.IndexOf("\"sortedRevenueTypes\""));
				types = types.Substring(0, types.IndexOf(']'));
				// With equal scores, both providers must be offered.
				Assert.Contains("\"adcolony\"", types);
				Assert.Contains("\"flurry\"", types);
				game.RunFor(0.5);
				closeMessages();
			}
			finally
			{
				settings.Update("VideoRevenueTypes_PriorityScore_adcolony", adcolony);
				settings.Update("VideoRevenueTypes_PriorityScore_flurry", flurry);
			}
		}

		[Fact]
		public void TheSkinLabGeneratesAndAPickedSkinChangesTheFace()
		{
			closeMessages();
			SkinManager skins = game.Scene.SkinManager;
			string worn = mobi.Skin.GetSkinItemID(AnchorId.Hair);
			// Another owned hair when there is one, else an unowned one; either way it is made
			// owned so the list can show it.
			SkinItem other = skins.GetSkinItemsForCateg("hair", SkinManager.Filter.Owned).FirstOrDefault(s => s.Id != worn)
				?? skins.GetSkinItemsForCateg("hair", SkinManager.Filter.Unowned).First();
			other.IsOwned = true;
			Assert.True(game.SetState("skinmenu"));
			game.RunFor(1);

			tapOn(find<SkinMenuBt>(b => b.iconID == "skin_bt_hair"));
			Assert.True(game.RunUntil(() => state == "skinlist" && !game.Scene.StatesManager.IsRunning, 5));
			game.RunFor(1);
			// Starts a generation through the lab machine's button when none is running.
			if (!skins.IsGeneratingSkin()) tapOn(buttonIn(find<Machina>()));
			game.RunFor(0.5);
			Assert.True(skins.IsGeneratingSkin());
			// The countdown shows on this list only when the hair category is the one generating.
			if (skins.GeneratingSkinCateg == "hair") Assert.NotNull(find<SkinChrono>());

			// Copies the cells first, then taps each in turn until the worn hair changes.
			foreach (SkinScrollerItem cell in all(find<SkinList>()).OfType<SkinScrollerItem>().ToList())
			{
				if (mobi.Skin.GetSkinItemID(AnchorId.Hair) != worn) break;
				tapOn(cell);
			}
			string picked = mobi.Skin.GetSkinItemID(AnchorId.Hair);
			Assert.NotEqual(worn, picked);
			// The face's hair anchor now draws the picked item.
			Assert.Equal(picked, find<HairAnchor>().Model.Skin.Id);
		}

		[Fact]
		public void ALuckyBubbleGameCostsATicketAndPaysItsGains()
		{
			closeMessages();
			// the first game of a player is the scripted one: coins, nothing, a sim
			game.Scene.PPHelper.SetIntSafe("NumLotteryGames_MM_" + game.Scene.SceneID, 0, 5);
			if (mobi.LotteryTickets < 1) mobi.LotteryTickets = 1;
			Assert.True(game.SetState("luckybubble"));
			game.RunFor(1.5);
			int tickets = mobi.LotteryTickets;
			int coins = mobi.WeakCurrency;

			// The PLAY button that is attached to the display tree; the ticket is taken when the
			// game starts.
			tapOn(find<MenutBt>(b => b.ID == MenuBtId.PLAY && b.Parent != null).bt);
			game.RunFor(2);
			Assert.Equal(tickets - 1, mobi.LotteryTickets);

			// A bubble inside the game board, two levels under LuckyBubbleGame.
			tapOn(find<LuckyBubble>(b => b.Parent.Parent is LuckyBubbleGame));
			game.RunFor(1);
			MenutBt collect = find<MenutBt>(b => b.ID == MenuBtId.COLLECT && b.Parent != null);
			// Waits for the collect button to be fully faded in; the result is not checked.
			game.RunUntil(() => collect.Alpha == 1, 2);
			tapOn(collect.bt);
			game.RunFor(1);

			Assert.True(mobi.WeakCurrency > coins);
			// Collecting pays the gains without taking another ticket.
			Assert.Equal(tickets - 1, mobi.LotteryTickets);
		}

		[Fact]
		public void TheDailyRewardOfTheNextDayGivesTicketsAndOpensTheLuckyBubble()
		{
			closeMessages();
			// the last playing day was yesterday: the game starts its day count again
			game.Scene.PPHelper.SetStringSafe("AssiduityManager_ConsecutiveDays_" + game.Scene.SceneID, DateUtils.DateToString(DateTime.UtcNow.AddDays(-1), false), 2);
			// Launch reads the stored day again, so the daily reward is due now.
			game.Scene.AssiduityManager.Launch();
			Assert.True(game.Scene.DbManager.HasDailyReward);
			// Tickets the reward gives for today's rank in the run of days.
			int won = game.Scene.DbManager.GetNumLotteryTicketsWon(game.Scene.DbManager.GetDailyRewardDayRank());
			int tickets = mobi.LotteryTickets;

			// what the main screen sends when a daily reward is due
			Assert.True(game.SetState("popupdailyreward"));
			tapOn(find<DailyRewardDisplayer>().playBt);
			// The reward popup's play button leads to the lucky bubble.
			Assert.True(game.RunUntil(() => state == "luckybubble", 5));

			Assert.Equal(tickets + won, mobi.LotteryTickets);
			// Both the tickets and the reward are used up.
			Assert.False(game.Scene.DbManager.HasDailyReward);
		}

		[Fact]
		public void TheMusicToggleFlipsAndIsSavedForTheNextLaunch()
		{
			closeMessages();
			SettingsManager settings = game.Scene.SettingsManager;
			bool before = settings.GetSettingsValue(SettingsType.SOUND_BG);
			Assert.True(game.SetState("settings"));
			game.RunFor(1);
			SettingsModuleToggleButton toggle = find<SettingsModuleToggleButton>(b => SettingsType.SOUND_BG.Equals(b.Data));
			// The knob's position before the tap, to show the toggle moved it.
			float knob = toggle.icon.X;

			scrollTo(toggle);
			tapOn(toggle.bg);
			game.RunFor(0.5);

			Assert.Equal(!before, settings.GetSettingsValue(SettingsType.SOUND_BG));
			// The new value applies to the background music right away.
			Assert.Equal(!before, game.Scene.SoundManager.IsOnBg);
			Assert.NotEqual(knob, toggle.icon.X);
			// what the settings read at the next launch
			Hashtable saved = game.Scene.JsonParser.DecodeToHashtable(game.Scene.PPHelper.GetString("SettingsManager_" + game.Scene.SceneID, "{}"));
			Assert.Equal(!before, (bool)saved["SOUND_BG"]);
		}

		[Fact]
		public void ConnectingFacebookFromTheSettingsFillsTheFriendsRow()
		{
			closeMessages();
			UserModel user = game.Scene.UserModel;
			Assert.True(game.SetState("settings"));
			game.RunFor(1);
			SettingsModuleSimpleButton fb = find<SettingsModuleSimpleButton>(b => "FACEBOOK_LOGIN".Equals(b.Data));
			scrollTo(fb);
			// When already connected, one tap disconnects first, so the test always makes a fresh
			// connection.
			if (user.SessionState == FbSessionState.FbSessionStateConnected)
			{
				tapOn(fb.bt);
				Assert.True(game.RunUntil(() => user.SessionState != FbSessionState.FbSessionStateConnected, 5));
			}
			// Read before connecting, since connecting sets the flag.
			bool firstConnect = game.Scene.PPHelper.GetIntSafe("UserModel_HasBeenFbConnected_" + game.Scene.SceneID, 5, 0) == 0;
			int sims = mobi.StrongCurrency;

			tapOn(fb.bt);
			Assert.True(game.RunUntil(() => user.SessionState == FbSessionState.FbSessionStateConnected && user.User.KnownFacebookFriendsList.Count > 0, 5));
			game.RunFor(0.5);

			// the first connect pays sims once the tutorial is over (the flag is set either way)
			int reward = firstConnect && game.Scene.MissionsManager.IsTutoPhaseComplete ? game.Scene.DbManager.GameSettings.GetInt("FbFirstConnecionGainSims") : 0;
			Assert.Equal(sims + reward, mobi.StrongCurrency);
			closeMessages();
			// The flag holds 1 after the connect.
			Assert.Equal(1, game.Scene.PPHelper.GetIntSafe("UserModel_HasBeenFbConnected_" + game.Scene.SceneID, 5, 0));
			Assert.True(game.SetState("searchfight"));
			// Nicknames of every friend, known or not.
			List<string> friends = user.User.KnownFacebookFriendsList.Concat(user.User.UnknownFacebookFriendsList).Select(f => f.Nickname).ToList();
			// The fight search shows at least one of them on an avatar strip.
			Assert.True(game.RunUntil(() => all(game.Scene).OfType<AvatarDetailsStrip>().Any(s => all(s).OfType<TextField>().Any(t => friends.Contains(t.Text))), 5));
		}

		[Fact]
		public void TheLeaderboardAsksThePhoneForAWebViewAndFallsBackToMain()
		{
			closeMessages();
			Assert.True(game.SetState("main"));
			// The leaderboard address built from the game's data.
			string url = game.Scene.DbManager.GetSmartURL("WebViewUrl_leaderboard");

			// what the after-fight leaderboard button sends
			List<string> calls = StartedGame.CallsToPhone(() =>
			{
				game.Scene.DispatchNotif(new StringNotif("navToUrl", true, url));
				game.RunFor(1);
			});

			// The game asked the phone to open that same address.
			Assert.Contains(calls, c => c.Contains("\"NavigateToUrl\"") && c.Contains(url));
			Assert.Equal("webview", state);
			PopupMessageUI popup = find<PopupMessageUI>(p => p.NumChildren > 0);
			string unavailable = ErrorsConf.GetErrorMessageFromErrorID("INT_ERR_ID__WEBVIEW_CONTENT_UNAVAILABLE");
			// In the web view state the game shows the content-unavailable error message.
			Assert.Contains(all(popup).OfType<TextField>(), t => t.Text == unavailable);
			// The popup's last button takes the game back to main.
			tapOn(all(popup).OfType<MobiBt>().Last());
			Assert.True(game.RunUntil(() => state == "main" && !game.Scene.StatesManager.IsRunning, 5));
		}

		[Fact]
		public void LeavingSchedulesRemindersComingBackCancelsThemAndANotificationOpensItsScreen()
		{
			closeMessages();
			Assert.True(game.SetState("main"));

			// Recorded separately, so the leaving calls and the coming-back calls can each be
			// checked on their own.
			List<string> leaving = StartedGame.CallsToPhone(leave);
			List<string> back = StartedGame.CallsToPhone(comeBack);

			// The reminder scheduled depends on whether the tutorial is over.
			Assert.Contains(leaving, c => c.Contains("\"ScheduleNotif\"") && c.Contains(game.Scene.MissionsManager.IsTutoPhaseComplete ? "ppnBackInGame" : "ppnBackInGameTuto"));
			Assert.Contains(back, c => c.Contains("\"CancelNotif\"") && c.Contains("PushNtfIdBackInGame"));

			// what the launch flow sends for a tapped skin lab notification
			game.Scene.DispatchNotif(new JsonNotif("ppnSkinLabHair", false, (string)null));
			Assert.True(game.RunUntil(() => state == "skinlist" && !game.Scene.StatesManager.IsRunning, 5));
		}

		[Fact]
		public void DailyRewardAndAwakeningRemindersAreCancelledAndOpened()
		{
			closeMessages();
			Assert.True(game.SetState("main"));

			// Only the calls made on coming back are recorded.
			leave();
			List<string> back = StartedGame.CallsToPhone(comeBack);

			Assert.Contains(back, c => c.Contains("\"CancelNotif\"") && c.Contains("PushNtfIdDailyReward"));
			Assert.Contains(back, c => c.Contains("\"CancelNotif\"") && c.Contains("PushNtfIdAwakening"));
			// Starting from the shop, reaching main shows that the notification moved the game
			// there.
			Assert.True(game.SetState("shop"));
			game.Scene.DispatchNotif(new JsonNotif("ppnDailyReward", false, (string)null));
			Assert.True(game.RunUntil(() => state == "main" && !game.Scene.StatesManager.IsRunning, 5));
		}
	}
}
