/*
 * Builds the text body of an error popup by turning the notification's error code into a message
 * through the error configuration. When no message is configured, the text falls back to "ERROR"
 * followed by the code. A null notification gives plain "ERROR".
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.popup
{
  public class ErrorDetails : Container
  {

    public Shape icon;
    public TextField infosTxt;
    public ExpandableBar SendBt;
    public float WIDTH = MobiDisplay.Get(610f);

    public ErrorDetails(ErrorNotif n) : base()
    {
      infosTxt = Pools.TextField.Create("font_tekton_25");
      // The forced width wraps long messages at 570 scaled units, which is narrower than the 588
      // that PopupErrorUI gives the popup.
      infosTxt.ForcedWidth = MobiDisplay.Get(570);

      string msgError;
      // display
      if (n != null)
      {
        msgError = ErrorsConf.GetErrorMessageFromErrorCode(n.Error.Code);

        // Both null and empty count as missing; for example, code 42 with no entry shows "ERROR
        // 42".
        if (msgError == null || msgError == string.Empty)
        {
          msgError = "ERROR " + n.Error.Code;
        }
      }
      else
      {
        msgError = "ERROR";
      }
      infosTxt.Text = msgError;
      // Y is set after the text, because Height depends on the text; this pushes the text down by
      // its own height.
      infosTxt.Y = infosTxt.Height;

      AddChild(infosTxt);
    }


    public override void Destroy()
    {

      base.Destroy();

    }
  }
}
