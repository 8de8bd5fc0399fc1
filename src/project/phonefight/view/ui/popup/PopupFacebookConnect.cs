/*
 * A popup that the user cannot close, holding the connection prompt. It has zero side padding, a
 * scaled width of 610, and a PopupFacebookConnectDisplayContent as its content, built from the
 * same param. After the base init, the content container moves 82 units down and the cancel strip
 * moves 82 units up, which cancels that shift for the strip alone.
 */
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui;
using com.nordevo.project.phonefight.view.ui.awakening;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.view.ui.popup
{
  public class PopupFacebookConnect : Popup
  {
    private PopupFacebookConnectDisplayContent pfdc;
    public PopupFacebookConnect() : base()
    {
      popupParam = new PopupParam();
      popupParam.IsClosable = false;
      popupParam.PaddingLeft = 0f;
      popupParam.PaddingRight = 0f;
      popupParam.ForcedWidth = MobiDisplay.Get(610);
      // The content receives the param so it can centre its cancel strip against ForcedWidth,
      // which must therefore be set before this line.
      pfdc = new PopupFacebookConnectDisplayContent(popupParam);
      popupParam.DisplayContent = pfdc;
    }
    protected override void init()
    {
      base.init();
      contentContainer.Y += MobiDisplay.Get(82);
      // This relies on base.init having run first, so that both containers exist in their final
      // layout before the offsets apply.
      pfdc.btCancelContainer.Y -= MobiDisplay.Get(82);
    }
  }
}
