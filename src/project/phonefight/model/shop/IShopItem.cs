/*
 * Joins many traits into one shop item contract: notification dispatching, JSON and server JSON
 * forms, category, identity, level unlocking, news, ownership, prompting, rank, rarity and
 * purchase prices.
 */
using fastJSON;
using UnityEngine;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.ownable;
using com.nordevo.project.phonefight.model.common.rarity;
using com.nordevo.project.phonefight.model.common.identify;
using com.nordevo.project.phonefight.model.common.lockable;
using com.nordevo.project.phonefight.model.common.categories;
using com.nordevo.project.phonefight.model.common.prompt;

namespace com.nordevo.project.phonefight.model.shop
{
	public interface IShopItem : INotifDispatcher, IJsonable, IServerJsonable,
		ICategorized, IIdentifiable, IByLevelUnlockable, INew, IOwnable, IPromptable,
		IRankable, IRare, IPurchasable {

		/// <summary>
		/// Receives another IShopItem; how its values are applied is left to each implementation.
		/// </summary>
		void UpdateWithItem(IShopItem item);
	}
}
