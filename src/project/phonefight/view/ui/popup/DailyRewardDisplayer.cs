/*
 * Lays out the body of the daily-reward popup inside a fixed scaled width of 608: a play button
 * with its label, four day tiles in a row, the message for the current day, a dotted separator and
 * a white block. Each element is positioned as it is created. Some are placed against elements
 * built before them, so the construction order matters. Activating the play button raises the same
 * collect notification that a tap on today's day tile sends.
 */
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui;
using UnityEngine;

using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.view.ui.popup
{
  public class DailyRewardDisplayer : Container
  {

    /**
     * access 
    */
    private com.nordevo.project.phonefight.model.user.AssiduityManager assiduityManager { get { return MainScene.Scene.AssiduityManager; } }
    private AssetsManager assetsManager { get { return MainScene.Scene.AssetsManager; } }

    public MobiBt playBt;
    public TextField playTxt;

    public Shape dotted_separator;

    public MobiTextField message;

    public Shape blank;

    /// <summary>
    /// This is the scaled content width that the button and the message are centred against.
    /// </summary>
    public float popupWidth = MobiDisplay.Get(608f);

    public DailyRewardDisplayer()
      : base()
    {
      // play button
      playBt = new MobiBt("dailyreward_play_bt");
      // Centres the button, since X = (popupWidth - button width) / 2.
      playBt.X = (popupWidth - playBt.Width) / 2f;
      playBt.AddNotifListener(BtNotif.ACTIVATE, onPlayBtActivate);
      AddChild(playBt);

      playTxt = Pools.TextField.Create("font_tekton_38");
      playTxt.Text = assetsManager.GetString("txt_shared_wording", "DAILY_REWARD_PLAY");
      playTxt.Align(playBt, DisplayAlign.Center);
      AddChild(playTxt);

      // lottery tickets for the 4 first days
      for (int i = 1; i < 5; ++i)
      {
        DailyRewardDayBt mb = new DailyRewardDayBt(i);
        mb.X = MobiDisplay.Get(14f) + mb.Width * (i - 1);
        mb.Y = MobiDisplay.Get(80f);
        AddChild(mb);
      }

      // message for the day
      message = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
      message.LineHeight = MobiDisplay.Get(34);
      // The key is built by appending the day rank, so rank 3 reads DAILY_REWARD_MESSAGE_DAY_3.
      message.Text = MobiString.GetString("txt_shared_wording", "DAILY_REWARD_MESSAGE_DAY_" + MainScene.Scene.DbManager.GetDailyRewardDayRank());
      // The message is centred after its text is set, because its width depends on the text.
      message.X = (popupWidth - message.Width) / 2f;
      message.Y = MobiDisplay.Get(344f);
      AddChild(message);

      // separator
      dotted_separator = Pools.Shape.Create("dailyreward_dotted_separator");
      dotted_separator.Y = MobiDisplay.Get(406f);
      AddChild(dotted_separator);

      // blank
      blank = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), popupWidth, MobiDisplay.Get(200f));
      blank.Juxt(dotted_separator, DisplayAlign.Top);
      AddChild(blank);
    }
    /// <summary>
    /// This is the same notification that today's DailyRewardDayBt dispatches on tap.
    /// </summary>
    private void onPlayBtActivate(Notif n)
    {
      DispatchNotif(new Notif("PopupDailyReward_DAILY_REWARD_COLLECT", true));
    }
  }
}
