/*
 * Loads a small set of test categories and items into the shared game's shop, then checks its
 * filters, hidden categories, sorters and purchases. xUnit makes a new instance for each test, so
 * the constructor loads the data only while tst_cheap is missing. Each item's price is a gainloss
 * on state.WeakCurrency with a negative value, so buying it takes that amount from the player's
 * WeakCurrency.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.notif;

namespace Game.Tests
{
	[Collection("Game")]
	public class ShopManagerTests
	{
		private readonly ShopManager shop;

		/// <summary>
		/// Prices, taken from the negative add values: tst_cheap and tst_buy 100, tst_locked 200,
		/// tst_dear 1000000. tst_locked needs user level 99, tst_hidden has ranking -1, and ran and
		/// rar are the values the sorters read.
		/// </summary>
		public const string ShopDbUpdate =
			"{\"dbUpdates\":[{\"type\":\"dbVersionShopItems\",\"version\":100000,\"value\":{" +
			"\"categs\":[" +
				"{\"id\":\"tst_shop\",\"ranking\":500,\"gainScore\":0,\"packScore\":0}," +
				"{\"id\":\"tst_buycat\",\"ranking\":499,\"gainScore\":0,\"packScore\":0}," +
				"{\"id\":\"tst_hidden\",\"ranking\":-1,\"gainScore\":0,\"packScore\":0}]," +
			"\"items\":[" +
				"{\"i\":\"tst_cheap\",\"n\":\"Cheap\",\"c\":\"tst_shop\",\"ulvl\":0,\"ran\":3,\"rar\":10," +
					"\"p\":{\"type\":\"gainloss\",\"def\":{\"t\":\"state.WeakCurrency\",\"o\":\"add\",\"v\":-100}}}," +
				"{\"i\":\"tst_dear\",\"n\":\"Dear\",\"c\":\"tst_shop\",\"ulvl\":0,\"ran\":2,\"rar\":80," +
					"\"p\":{\"type\":\"gainloss\",\"def\":{\"t\":\"state.WeakCurrency\",\"o\":\"add\",\"v\":-1000000}}}," +
				"{\"i\":\"tst_locked\",\"n\":\"Locked\",\"c\":\"tst_shop\",\"ulvl\":99,\"ran\":1,\"rar\":50," +
					"\"p\":{\"type\":\"gainloss\",\"def\":{\"t\":\"state.WeakCurrency\",\"o\":\"add\",\"v\":-200}}}," +
				"{\"i\":\"tst_buy\",\"n\":\"Buy\",\"c\":\"tst_buycat\",\"ulvl\":0,\"ran\":1,\"rar\":10," +
					"\"p\":{\"type\":\"gainloss\",\"def\":{\"t\":\"state.WeakCurrency\",\"o\":\"add\",\"v\":-100}}}," +
				"{\"i\":\"tst_rare\",\"n\":\"Rare\",\"c\":\"tst_hidden\",\"ulvl\":0,\"ran\":1,\"rar\":90," +
					"\"p\":{\"type\":\"gainloss\",\"def\":{\"t\":\"state.WeakCurrency\",\"o\":\"add\",\"v\":-100}}}" +
			"]}}]}";

		public ShopManagerTests(StartedGame game)
		{
			shop = game.Scene.ShopManager;
			if (shop.GetItem("tst_cheap") != null) return;
			// Hands the decoded update to the database manager's handler for a getDbs result.
			game.Scene.DbManager._____onGetDbsResult(game.Scene.JsonParser.DecodeToHashtable(ShopDbUpdate));
			// the synchro manager is told of the version, as after a real getDbs, so no later launch asks for a sync
			game.Scene.DbSynchroManager.CurrentVersions["dbVersionShopItems"] = 100000;
		}

		private static List<string> ids(List<IShopItem> items)
		{
			return items.Select(i => i.Id).ToList();
		}

		[Fact]
		public void FiltersKeepItemsByLockAndOwnership()
		{
			// Unlocked_Unowned leaves out tst_locked, which needs level 99. Owned is empty because
			// tst_buy, the only item bought, is in another category.
			Assert.Equal(new List<string> { "tst_cheap", "tst_dear" },
				ids(shop.GetItemsForCateg("tst_shop", ShopManager.Filter.Unlocked_Unowned)));
			Assert.Equal(new List<string> { "tst_locked" },
				ids(shop.GetItemsForCateg("tst_shop", ShopManager.Filter.Locked_Unowned)));
			Assert.Empty(shop.GetItemsForCateg("tst_shop", ShopManager.Filter.Owned));
		}

		[Fact]
		public void HiddenCategoriesAreNotInTheShop()
		{
			Assert.False(shop.IsVisibleInShop(shop.GetItem("tst_rare")));
			Assert.True(shop.IsVisibleInShop(shop.GetItem("tst_cheap")));
			// Ranking -1 keeps tst_hidden out of the shop's list, whose keys are category ids.
			List<string> shown = shop.GetItemsByCateg(ShopManager.Filter.FILTER_SKIN | ShopManager.Filter.FILTER_POWERUP, ShopManager.Sorter.SORT_RANK, false, false)
				.Select(p => p.Key).ToList();
			Assert.Contains("tst_shop", shown);
			Assert.DoesNotContain("tst_hidden", shown);
		}

		[Fact]
		public void SortersOrderByRankRarityAndCost()
		{
			// Traced through the data: SORT_RANK gives ran 3, 2, 1; Rarity gives rar 80, 50, 10;
			// BY_STARCOST gives prices 100, 200, 1000000.
			Assert.Equal(new List<string> { "tst_cheap", "tst_dear", "tst_locked" },
				ids(shop.GetItemsForCateg("tst_shop", ShopManager.Sorter.SORT_RANK)));
			Assert.Equal(new List<string> { "tst_dear", "tst_locked", "tst_cheap" },
				ids(shop.GetItemsForCateg("tst_shop", ShopManager.Sorter.Rarity)));
			Assert.Equal(new List<string> { "tst_cheap", "tst_locked", "tst_dear" },
				ids(shop.GetItemsForCateg("tst_shop", ShopManager.Sorter.BY_STARCOST)));
		}

		[Fact]
		public void PurchaseThePriceAllowsOwnsTheItem()
		{
			// A fixed 500 keeps the result apart from the earlier tests; 500 minus the price of
			// 100 leaves 400.
			MainScene.Scene.MobiManager.MobiState.WeakCurrency = 500;
			List<ShopItemNotif> owned = new List<ShopItemNotif>();
			NotifHandler onOwned = n => owned.Add((ShopItemNotif)n);
			shop.AddNotifListener(ShopItemNotif.ON_ITEM_OWNED, onOwned);

			int result = shop.PurchaseItem("tst_buy");
			// The listener is removed before the asserts, so a failing assert does not leave it
			// attached to the shared shop.
			shop.RemoveNotifListener(ShopItemNotif.ON_ITEM_OWNED, onOwned);

			// PurchaseItem gives 1 for a purchase and -1 when the price is refused, as the next
			// test shows.
			Assert.Equal(1, result);
			Assert.True(shop.GetItem("tst_buy").IsOwned);
			Assert.Equal(400, MainScene.Scene.MobiManager.MobiState.WeakCurrency);
			Assert.Contains("tst_buy", MainScene.Scene.MobiManager.MobiState.OwnedItems);
			Assert.Single(owned);
			Assert.Equal("tst_buy", owned[0].Item.Id);
			Assert.True(owned[0].IsPurchasedItem);
		}

		[Fact]
		public void PurchaseThePriceRefusesLeavesItUnowned()
		{
			MainScene.Scene.MobiManager.MobiState.WeakCurrency = 500;

			int result = shop.PurchaseItem(shop.GetItem("tst_dear"));

			// 1000000 is more than 500, so the purchase is refused and the currency stays at 500.
			Assert.Equal(-1, result);
			Assert.False(shop.GetItem("tst_dear").IsOwned);
			Assert.Equal(500, MainScene.Scene.MobiManager.MobiState.WeakCurrency);
		}
	}
}
