/*
 * Hosts PopupFacebookConnect as a UI screen and decides which state to go to when it closes. On
 * close, a non-empty AfterCloseStateId in popupParam wins. With no param, a previous state of
 * "care" or "searchfight" is restored. Otherwise, the target comes from which UIs are still open,
 * falling back to "main". Closing this UI also dispatches the tutorial clear command.
 */
using System;
using System.Linq;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;

namespace com.nordevo.project.phonefight.view.ui.popup
{
  public class PopupFacebookConnectUI : PopupUI
  {
    public PopupFacebookConnectUI()
      : base()
    {
      Name = "PopupFacebookConnectUI";
      
    }
    public override void InitializeUI()
    {
      popup = new PopupFacebookConnect();
      popup.Open();
      AddChild(popup);

      // isInit is set only after the popup is opened and added.
      isInit = true;
    }
    protected override void onPopupClose(Notif n)
    {
      closePopupFacebook();
    }
    private void closePopupFacebook()
    {
      popup.Close();
      if (popupParam != null)
      {
        // When a param exists but has no target state, the previous-state checks are skipped and
        // the code falls through to getBackgroundState.
        if (popupParam.AfterCloseStateId != string.Empty && popupParam.AfterCloseStateId != null)
        {
          DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", popupParam.AfterCloseStateId));
          return;
        }
      }
      else
      {
        if (MainScene.Scene.StatesManager.PrevState == "care")
        {
          DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "care"));
          return;
        }
        else if (MainScene.Scene.StatesManager.PrevState == "searchfight")
        {
          DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "searchfight"));
          return;
        }
      }

      DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", getBackgroundState()));

    }
    /// <summary>
    /// The order of the checks sets the priority; for example, with both uiCare and uiSearchFight
    /// open, the result is "care".
    /// </summary>
    private string getBackgroundState()
    {
      var openedUIs = MainScene.Scene.StatesManager.GetOpenedUIsNames();
      if (openedUIs.Contains("uiActionCareList"))
        return "actioncarelist";
      else if (openedUIs.Contains("uiCare"))
        return "care";
      else if (openedUIs.Contains("uiAfterFight"))
        return "afterfight";
      else if (openedUIs.Contains("uiSearchFight"))
        return "searchfight";

      return "main";
    }
    public override void Destroy()
    {

      base.Destroy();
    }
    public override void Close()
    {
      // The tutorial clear command goes to the main scene before the base close runs.
      MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
      base.Close();
    }
  }
}
