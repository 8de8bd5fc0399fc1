/*
 * Leaves the webview. If no state transition is running and the state is "webview", a switch back
 * to "main" is requested. The native side is then told to close its webview.
 */
using UnityEngine;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view;

namespace com.nordevo.project.phonefight.controller.command.ext
{
    public class CmdCloseWebview : Command
    {
        public CmdCloseWebview()
            : base()
        {
        }

        override public bool Execute(Notif n)
        {
            base.Execute(n);

            if (!mStates.IsRunning && mStates.CurrentState == "webview")
                MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));

            // CurrentState is read again after that dispatch, and the close call goes out if
            // either condition holds at this point. The command always returns true.
            if (mStates.CurrentState == "webview" || mStates.GetUI("uiWebview") != null)
                MainScene.Scene.NativeBridge.CallNative("{\"type\":\"CloseWebView\"}");

            return true;
        }

        private StatesManager mStates{ get { return MainScene.Scene.StatesManager; } }
    }
}
