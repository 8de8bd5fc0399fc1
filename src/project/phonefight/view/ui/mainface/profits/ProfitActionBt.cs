/*
 * Builds a clickable profit bubble: a button background with an icon from the shape pool centered
 * on it, plus a command string the caller can read back through ActionData. A touch release on the
 * background is dispatched again from this container as "profit_click".
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.view.ui.mainface.profits
{
    public class ProfitActionBt : Container
    {
        public MobiBt bg;
        public Shape icon;
        public Profit ParentProfit;
        public string actionData = string.Empty;
        public ProfitActionBt(string actionAssetID, string commandString, Profit p)
            : base()
        {
            ParentProfit = p;
            bg = new MobiBt("shared_main_profit_bubble_bt");
            AddChild(bg);

            icon = Pools.Shape.Create(actionAssetID);
            AddChild(icon);

            actionData = commandString;
            // Centers the icon on bg, then adds 4 to X of the display that align returns.
            UDisplay.align(icon, bg, DisplayAlign.Center).X += 4;
            bg.AddNotifListener(TouchNotif.UP, onTouchUp);

            bg.ForcedZValue = -800;
            icon.ForcedZValue = -900;

        }

        public void onTouchUp(Notif n)
        {
            DispatchNotif(new Notif("profit_click", true));
        }

        public string ActionData
        {
            get { return actionData; }
            set { actionData = value; }
        }
    }
}
