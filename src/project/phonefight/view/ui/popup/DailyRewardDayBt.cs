/*
 * Builds one day tile of the daily-reward strip: a background, a checkmark or a gift, a ticket
 * count and a day label, all placed relative to the background. The constructor reads the current
 * day rank from the database manager and compares it with the tile's number. That comparison
 * chooses the background asset, whether the tile handles taps, which label text is shown and
 * whether the checkmark or the gift is added. A tap on today's tile raises the shared collect
 * notification.
 */
using System.Text;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using UnityEngine;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.view.ui.popup
{
  public class DailyRewardDayBt : Container
  {
    private AssiduityManager assiduityManager { get { return MainScene.Scene.AssiduityManager; } }
    private AssetsManager assetsManager { get { return MainScene.Scene.AssetsManager; } }
    private DbManager dbManager { get { return MainScene.Scene.DbManager; } }

    public Shape bg;
    public Shape day_count_bg;
    public TextField day_count;
    public Shape ticket_icon;
    public Shape ticket_count_bg;
    public TextField ticket_count;
    public Shape gift;
    public Shape checked_icon;

    public int id;
    public bool IsToday;
    public int consecutiveDaysNum;

    /// <summary>
    /// num is the tile's day number; DailyRewardDisplayer creates tiles 1 to 4.
    /// </summary>
    public DailyRewardDayBt(int num)
      : base()
    {
      id = num;
      // The rank is read once here, so a tile built earlier does not follow later changes to it.
      consecutiveDaysNum = MainScene.Scene.DbManager.GetDailyRewardDayRank();
      if (consecutiveDaysNum == id)
        IsToday = true;

      bg = Pools.Shape.Create();
      bg.Interactive = true;
      // Day 4 takes the gold background whether or not it is today, so the today background only
      // appears on days 1 to 3.
      if (id == 4)
      {
        bg.AssetId = "dailyreward_day_gold_bg";
      }
      else if (IsToday) {
        bg.AssetId = "dailyreward_day_today_bg";
      }
      else {
        bg.AssetId = "dailyreward_day_normal_bg";
      }
      // Every background is interactive, but only today's tile gets a handler, so taps on other
      // days do nothing here.
      if (IsToday) {
        bg.AddNotifListener(TouchNotif.UP, onTouch);
      }
      checked_icon = Pools.Shape.Create("dailyreward_checked_icon");
      gift = Pools.Shape.Create();
      // For any day other than 4 the gift shape is left without an asset.
      if (id == 4)
      {
        gift.AssetId = "dailyreward_gift_gold_icon";
      }
      ticket_count_bg = Pools.Shape.Create("dailyreward_ticket_count_bg");
      ticket_count = Pools.TextField.Create("font_tekton_38");
      // Shows "x" followed by the number of tickets the database manager reports for this day; for
      // example, 3 tickets give "x3".
      ticket_count.Text = "x" + (dbManager.GetNumLotteryTicketsWon(id)).ToString();
      ticket_icon = Pools.Shape.Create("shared_icon_ticket");
      day_count_bg = Pools.Shape.Create("dailyreward_day_count_bg");
      day_count = Pools.TextField.Create("font_tekton_25");
      DebugUtils.Channel("missionJordan").LogError("DailyRewardDayBt " + id);
      // This is the same test as IsToday: today shows the TODAY string, and other days get the
      // day-count string with the day number substituted.
      if (consecutiveDaysNum == id)
      {
        day_count.Text = MobiString.GetString("txt_shared_wording", "DAILY_REWARD_TODAY");
      }
      else
      {
        day_count.Text = MobiString.GetString("txt_shared_wording", "DAILY_REWARD_DAY_COUNT", new string[]
        {
          id.ToString()
        });
      }
      // The gift is centred on the background and then nudged 6 scaled units right, and its
      // vertical centre is set at 68.
      gift.Align(bg, DisplayAlign.Center).X += MobiDisplay.Get(6f);
      gift.Y = MobiDisplay.Get(68f) - gift.Height / 2;

      checked_icon.Align(bg, DisplayAlign.Center).Y = MobiDisplay.Get(22f);

      ticket_count_bg.Align(bg, DisplayAlign.Center).Y = MobiDisplay.Get(130f);

      ticket_count.Align(ticket_count_bg, DisplayAlign.Left).X += MobiDisplay.Get(22f);

      // The icon is centred vertically on the count background and placed at a fixed X of 82, so
      // it sits to the right of the count text.
      ticket_icon.AlignV(ticket_count_bg, DisplayAlign.Center).X = MobiDisplay.Get(82f);

      day_count_bg.Y = MobiDisplay.Get(200f);
      day_count_bg.X = MobiDisplay.Get(3f);

      day_count.Align(day_count_bg, DisplayAlign.Left).X = MobiDisplay.Get(6f);
      day_count.Y += MobiDisplay.Get(2f);

      AddChild(bg);
      // Days up to and including today show the checkmark, and later days show the gift; with rank
      // 2, tiles 1 and 2 are checked and tiles 3 and 4 show the gift.
      if (consecutiveDaysNum >= id)
      {
        AddChild(checked_icon);
      }
      else
      {
        AddChild(gift);
      }
      AddChild(ticket_count_bg);
      AddChild(ticket_count);
      AddChild(ticket_icon);

      AddChild(day_count_bg);
      AddChild(day_count);
    }
    /// <summary>
    /// This sends the same notification, with the same flag, as the play button in
    /// DailyRewardDisplayer, so a tile tap and a button press look identical to whatever listens
    /// above.
    /// </summary>
    private void onTouch(Notif n) {
      DispatchNotif(new Notif("PopupDailyReward_DAILY_REWARD_COLLECT", true));
    }
  }
}
