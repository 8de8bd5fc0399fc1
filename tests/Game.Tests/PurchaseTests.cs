/*
 * Drives an in-app pack purchase in the shared started game. buySimPack opens the shop on its sim
 * category through a SET_STATE notif and taps the price of the named pack's row, and game.Device
 * answers as the phone's billing. With PayPurchases off the purchase is refused; the paid test
 * turns it on, expects the pack's StrongCurrency gains to arrive, and turns it off again in
 * finally.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.shop;
using com.nordevo.project.phonefight.view.ui.shop.list;
using com.nordevo.project.phonefight.view.ui.shop.list.elements;

namespace Game.Tests
{
	/// <summary>Buying an in-app pack of the shop, paid or refused by the phone's billing.</summary>
	[Collection("Game")]
	public class PurchaseTests
	{
		private readonly StartedGame game;

		public PurchaseTests(StartedGame game)
		{
			this.game = game;
			// Cleared for each test, so the final empty Exceptions check covers only that test.
			game.ClearLog();
		}

		private MobiState state { get { return game.Scene.MobiManager.MobiState; } }

		private static IEnumerable<DisplayObject> all(DisplayObject root) { return StartedGame.All(root); }

		private void tapOn(DisplayObject d) { game.TapOn(d); }

		/// <summary>Opens the shop on the sims (what the top bar's sims counter does) and taps the price of the pack.</summary>
		private void buySimPack(string itemId)
		{
			ShopUIParam p = new ShopUIParam();
			// The sim category, as the top bar's sims counter opens it.
			p.ShopCategId = "sim";
			game.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "shop", p));
			Assert.True(game.RunUntil(() => game.Scene.StatesManager.CurrentState == "shop" && !game.Scene.StatesManager.IsRunning, 15));
			game.RunFor(1);
			// The row whose first data item is the pack with that id.
			ShopListItem row = all(game.Scene.StatesManager.GetUI("uiShop")).OfType<ShopListItem>()
				.First(r => r.Data != null && ((IShopItem)r.Data[0]).Id == itemId);
			tapOn(all(row).OfType<PriceInfos>().First().Bg);
		}

		[Fact]
		public void ARefusedInAppPackEndsWithTheStoreMessageAndNoSims()
		{
			int sims = state.StrongCurrency;
			buySimPack("item_sim_pile");

			// the phone's billing refuses: the game says the store is unavailable, and the purchase ends
			Assert.True(game.RunUntil(() => all(game.Scene.StatesManager.GetUI("uiPopupMessage")).OfType<TextField>()
				.Any(t => t.Text == "Store unavailable."), 10), "no store message:\n" + game.Exceptions);
			Assert.False(game.Scene.PurchaseManager.IsPurchasing);
			game.RunFor(1);
			// A second later the sims are unchanged.
			Assert.Equal(sims, state.StrongCurrency);

			// the player closes the message and is back in the shop
			tapOn(all(game.Scene.StatesManager.GetUI("uiPopupMessage")).OfType<MobiBt>().Last());
			Assert.True(game.RunUntil(() => !all(game.Scene.StatesManager.GetUI("uiPopupMessage")).OfType<Popup>().Any(), 5), "the message stays");
			Assert.Equal("shop", game.Scene.StatesManager.CurrentState);
			Assert.Equal("", game.Exceptions);
		}

		[Fact]
		public void APaidInAppPackGivesItsSims()
		{
			int sims = state.StrongCurrency;
			// The sims the pack gives: the sum of its gains that target StrongCurrency.
			int packSims = ((ShopPack)game.Scene.ShopManager.GetItem("item_sim_coffre")).Gains.Where(g => g.TargetPropId == "state.StrongCurrency").Sum(g => g.GainValueToInt);
			game.Device.PayPurchases = true;
			try
			{
				buySimPack("item_sim_coffre");
				Assert.True(game.RunUntil(() => state.StrongCurrency == sims + packSims, 10), "sims " + sims + " -> " + state.StrongCurrency + "\n" + game.Exceptions);
			}
			finally
			{
				game.Device.PayPurchases = false;
			}
			Assert.False(game.Scene.PurchaseManager.IsPurchasing);
			Assert.Equal("", game.Exceptions);
		}
	}
}
