/*
 * Turns a purchase paid in one of two currencies into analytics fields: a tag naming the currency,
 * the amount spent and a label for what was bought. The constructor derives all three, and leaves
 * them null when there is no purchasable, when the price is not a GainLoss, or when the price
 * targets neither currency. Clone relies on that null path to copy the fields without deriving
 * them again.
 */
using System;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.notif {
	public class AnalyticsUseCurrenciesNotif : Notif {
		public const string FROM_FOCUS_ITEM_IN_SHOP = "Focus";
		public const string FROM_FB = "Facebook";
		public const string FROM_POSTFIGHT = "PostFight";
		public const string FROM_FOOTER = "Footer";
		public const string FROM_SMARTFACE = "SmartFace";
		public const string FROM_SHOP = "Shop";
		public const string FROM_WEBVIEW = "Webview";
		public const string FROM_EQUIPMENT = "Equipment";

		public string TagBase;
		public string Amount;
		public string PurchasedType;

		public AnalyticsUseCurrenciesNotif (IPurchasable purchasable) : base("NTF_SEND_ANALYTICS_USE_CURRENCIES", true) {
			if (purchasable == null) return;

			IPrice price = purchasable.Price;
			if (!(price is GainLoss)) return;

			GainLoss gl = price as GainLoss;
			bool isCurrencyUsed = gl.TargetPropId == "state.StrongCurrency";
			bool isCoinUsed = gl.TargetPropId == "state.WeakCurrency";

			if (!isCurrencyUsed && !isCoinUsed) return;
			TagBase = isCurrencyUsed ? "UseSims" : "UseCoins";
			// Math.Abs makes the amount positive whatever its sign; for example, -50 gives "50".
			Amount = string.Empty + Math.Abs(gl.GainValueToInt);

			// The type checks run in order and the first match wins, so a purchasable that fits
			// more than one type gets the earlier label.
			if (purchasable is CareActionDto) {
				PurchasedType = "Care";
			} else if (purchasable is Fight) {
				PurchasedType = "Fight";
			} else if (purchasable is LotteryGame) {
				PurchasedType = "LuckyBubbleGame";
			} else if (purchasable is ItemDto) {
				PurchasedType = "Item";
			} else if (purchasable is ShopPack) {
				PurchasedType = "ShopPack";
				ShopPack sp = (ShopPack)purchasable;
				// The first gain aimed at state.ActionNRJ or state.LotteryTickets relabels the
				// pack and stops the scan; a pack with neither keeps the ShopPack label.
				foreach (GainLoss subGl in sp.Gains) {
					if (subGl.TargetPropId == "state.ActionNRJ") {
						PurchasedType = "Nrj";
						break;
					} else if (subGl.TargetPropId == "state.LotteryTickets") {
						PurchasedType = "Ticket";
						break;
					}
				}
			} else if (purchasable is SkinGenerationRunning) {
				PurchasedType = "Skin";
			} else if (purchasable is ITournament) {
				PurchasedType = "Tournament";
			} else {
				PurchasedType = "Other";
			}
		}

		/*****************************************************
		 * Méthode utilisée lors du dispacth d'une notif. Ici,
		 * on cloone notre Notification personnalisée.
		 * 
		 */
		public override Notif Clone () {
			// Passing null makes the constructor return right after the base call, so the fields
			// copied below are not recomputed from a purchasable.
			AnalyticsUseCurrenciesNotif n = new AnalyticsUseCurrenciesNotif(null);
			n.TagBase = TagBase;
			n.Amount = Amount;
			n.PurchasedType = PurchasedType;
			return n;
		}

	}
}
