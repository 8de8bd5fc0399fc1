/*
 * Lays out the connection prompt as a chain. The cancel strip comes first, then a notice text, an
 * optional Google button, the connect button, a welcome text and a header, each placed with Juxt
 * and DisplayAlign.Top against the element built before it, some with an extra vertical offset.
 * The Google button exists only when the config flag is on, and the connect button's anchor
 * changes with that flag. Each of the three actions dispatches its own login-related command on
 * the main scene and then requests the "awakening" state with the "awakening_wake_up" action; the
 * Google action also sends two analytics events.
 */
using System.Collections.Generic;
using System.Text;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui;
using com.nordevo.project.phonefight.view.ui.awakening;

using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.model;

namespace com.nordevo.project.phonefight.view.ui.popup
{
  public class PopupFacebookConnectDisplayContent : Container
  {

    private MobiBt btConnect;
    private MobiBt btConnectGoogle;
    /// <summary>
    /// This is public so that PopupFacebookConnect can shift it after init.
    /// </summary>
    public Container btCancelContainer;

    private Shape btCancel;

    private Shape header;


    private MobiTextField txtBtConnect;
    private MobiTextField txtBtConnectGoogle;
    private MobiTextField txtBtCancel;
    private MobiTextField txtWelcome;
    private MobiTextField txtSpam;

    public PopupFacebookConnectDisplayContent(PopupParam param)
      : base()
    {

      // The tappable shape and its label share one container, so they move and centre together.
      btCancelContainer = Pools.Container.Create();
      btCancel = Pools.Shape.Create("shared_popup_title_bg");
      btCancel.Interactive = true;
      btCancel.AddNotifListener(TouchNotif.UP, onCancel);

      txtBtCancel = new MobiTextField("font_tekton_25", MobiTextField.MobiTextFieldAlign.Center);
      txtBtCancel.Text = MobiString.GetString("txt_shared_wording", "POPUP_FB_LAUNCH_CONNECTION_CANCEL_BT");

      btCancelContainer.AddChild(btCancel);
      btCancelContainer.AddChild(txtBtCancel);
      // The label is centred on the cancel shape and then lowered by 8 scaled units.
      txtBtCancel.Align(btCancel, DisplayAlign.Center).Y += MobiDisplay.Get(8);
      // The strip is centred in the popup's forced width; for example, a width of 610 and a strip
      // 410 wide give X = 100.
      btCancelContainer.X = (param.ForcedWidth - btCancelContainer.Width) / 2f;

      AddChild(btCancelContainer);

      // TxtSpam
      txtSpam = new MobiTextField("font_tekton_25", MobiTextField.MobiTextFieldAlign.Center);
      txtSpam.Text = MobiString.GetString("txt_shared_wording", "POPUP_FB_LAUNCH_CONNECTION_SPAM_MESSAGE");
      // This element, and each one after it, is positioned from the element built just before it,
      // so reordering these blocks changes the layout.
      txtSpam.Juxt(btCancelContainer, DisplayAlign.Top).Y += MobiDisplay.Get(50);
      AddChild(txtSpam);

      // BtGoogleConnect
      if(MainScene.Scene.Config.IsGooglePlusActivated){
        btConnectGoogle = new MobiBt("awakening_popup_google_connect_bt");
        btConnectGoogle.AddNotifListener(BtNotif.ACTIVATE, onConnectGoogle);
        btConnectGoogle.Juxt(txtSpam, DisplayAlign.Top);
        AddChild(btConnectGoogle);

        txtBtConnectGoogle = new MobiTextField("font_tekton_32_white", MobiTextField.MobiTextFieldAlign.Center);
        txtBtConnectGoogle.Text = MobiString.GetString("txt_shared_wording", "POPUP_FB_LAUNCH_CONNECTION_GOOGLE_CONNECT_BT");
        txtBtConnectGoogle.Align(btConnectGoogle, DisplayAlign.Center).Y += MobiDisplay.Get(6);
        AddChild(txtBtConnectGoogle);

      }
      
      // BtConnect
      btConnect = new MobiBt("awakening_popup_facebook_connect_bt");
      btConnect.AddNotifListener(BtNotif.ACTIVATE, onConnect);
      // With the Google button present, the connect button sits against it with an extra 12 units;
      // without it, the connect button anchors on the notice text.
      if (MainScene.Scene.Config.IsGooglePlusActivated)
        btConnect.Juxt(btConnectGoogle, DisplayAlign.Top).Y += MobiDisplay.Get(12);
      else
        btConnect.Juxt(txtSpam, DisplayAlign.Top);
      AddChild(btConnect);

      txtBtConnect = new MobiTextField("font_tekton_32_white", MobiTextField.MobiTextFieldAlign.Center);
      txtBtConnect.Text = MobiString.GetString("txt_shared_wording", "POPUP_FB_LAUNCH_CONNECTION_CONNECT_BT");
      txtBtConnect.Align(btConnect, DisplayAlign.Center).Y += MobiDisplay.Get(6);
      AddChild(txtBtConnect);


      // txt Welcome
      txtWelcome = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
      txtWelcome.Text = MobiString.GetString("txt_shared_wording", "POPUP_FB_LAUNCH_CONNECTION_WELCOME_MESSAGE");
      // The welcome text and the header each get an extra 30 units of offset from their anchors.
      txtWelcome.Juxt(btConnect, DisplayAlign.Top).Y += MobiDisplay.Get(30);
      AddChild(txtWelcome);

      header = Pools.Shape.Create("awakening_popup_facebook_connect_header");
      header.Juxt(txtWelcome, DisplayAlign.Top).Y += MobiDisplay.Get(30);
      AddChild(header);
    }

    /// <summary>
    /// The login command is dispatched, and the state change is requested right after it in the
    /// same call, without waiting for any login result.
    /// </summary>
    private void onConnect(Notif n)
    {
      // launch login
      MainScene.Scene.DispatchNotif(new Notif("NTF_CMD_FB_TRY_LOGIN", true));
      AwakeningUIParam awakeningUIParam = new AwakeningUIParam();
      awakeningUIParam.AwakengingAction = "awakening_wake_up";
      MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "awakening", awakeningUIParam));
    }

    private void onConnectGoogle(Notif n)
    {
      // launch login
      MainScene.Scene.DispatchNotif(new Notif("NTF_CMD_GOOGLE_LOGIN_LOGOUT", true));

      // Two analytics events are sent: a launch-specific event, and a generic click event tagged
      // From = FirstLaunchGoogle.
      AnalyticsNotif analyticsNotif = new AnalyticsNotif();
      analyticsNotif.InitSimpleEvent("FbPopupClickYesFirstLaunchGoogle");
      MainScene.Scene.DispatchNotif(analyticsNotif);

      analyticsNotif = new AnalyticsNotif();
      Dictionary<string, string> dico = new Dictionary<string, string>();
      dico.Add("From", "FirstLaunchGoogle");
      analyticsNotif.InitSimpleEvent("FbPopupClickYes", dico);
      MainScene.Scene.DispatchNotif(analyticsNotif);

      AwakeningUIParam awakeningUIParam = new AwakeningUIParam();
      awakeningUIParam.AwakengingAction = "awakening_wake_up";
      MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "awakening", awakeningUIParam));

    }

    /// <summary>
    /// Cancel sends the deny command, then requests the same awakening state as the two connect
    /// paths, so all three actions end there.
    /// </summary>
    private void onCancel(Notif n)
    {
      // launch connection screen
      MainScene.Scene.DispatchNotif(new Notif("NTF_CMD_FB_ON_USER_DENY_LOGIN", true));


      AwakeningUIParam awakeningUIParam = new AwakeningUIParam();
      awakeningUIParam.AwakengingAction = "awakening_wake_up";
      MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "awakening", awakeningUIParam));
    }


  }
}
