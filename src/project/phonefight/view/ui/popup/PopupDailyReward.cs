/*
 * A non-closable, full-width daily reward popup with a header icon. When its collect notif arrives
 * it credits the day's lottery tickets, clears the daily reward flag and picks a random item of
 * the day. On day rank 4 with an item, it marks the item owned and opens the buy-details popup as
 * a won item that returns to "luckybubble" afterwards. In every other case it moves straight to
 * "luckybubble".
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupDailyReward : Popup
	{
		/// <summary>
		/// Collect notif name this popup listens to on itself.
		/// </summary>
		public const string DAILY_REWARD_COLLECT = "PopupDailyReward_DAILY_REWARD_COLLECT";

		private Shape headerIcon;
		
		/// <summary>
		/// Zero side padding and a forced width of 608 scaled units let the reward content fill the
		/// popup.
		/// </summary>
		public PopupDailyReward()
		{
			popupParam = new PopupParam();
			popupParam.IsClosable = false;
			popupParam.PaddingLeft = 0;
			popupParam.PaddingRight = 0;
			popupParam.ForcedWidth = MobiDisplay.Get(608f);

			popupParam.DisplayContent = new DailyRewardDisplayer();

			AddNotifListener(DAILY_REWARD_COLLECT, onDailyRewardCollect);
		}
		
		protected override void init()
		{
			base.init();

			headerIcon = Pools.Shape.Create("dailyreward_header_icon");
			// Places the icon 610 scaled units down from the popup origin.
			headerIcon.Y = MobiDisplay.Get(610f);
			AddChild(headerIcon);
		}

		private void onDailyRewardCollect(Notif n)
		{
			// Unsubscribes first so a repeated collect notif cannot credit tickets twice.
			RemoveNotifListener(DAILY_REWARD_COLLECT, onDailyRewardCollect);

			// The ticket count is looked up by the current day rank and added to the player's
			// existing total.
			int currentDay = MainScene.Scene.DbManager.GetDailyRewardDayRank();
			int rewardForTodayInLotteryTickets = MainScene.Scene.DbManager.GetNumLotteryTicketsWon(currentDay);
			
			MainScene.Scene.MobiManager.MobiState.LotteryTickets += rewardForTodayInLotteryTickets;

			MainScene.Scene.DbManager.HasDailyReward = false;

			var item = MainScene.Scene.ItemsManager.GetRandomItemOfTheDay();

			if (item != null)
			{
				if (currentDay == 4)
				{
					PopupBuyDetailsParam p = new PopupBuyDetailsParam();
					p.ItemId = item.Id;
					p.DetailsType = PopupBuyDetailsParam.PopupBuyDetailsParamType.ITEM_WON;
					p.AfterCloseStateId = "luckybubble";
					
					// Marks ownership before the buy-details popup opens, so that popup and its
					// family check see the item as owned.
					item.IsOwned = true;
					
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetails", p));
					// Asks for the new state first, then closes this popup.
					DispatchNotif(new Notif(CLOSE, true));

				}
				else
				{
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "luckybubble", null));
				}
			}
			else
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "luckybubble", null));
			}
		}
	}
}
