/*
 * Turns an error notification into user feedback. It looks up the error ID and message for the
 * numeric code in ErrorsConf and logs them. Then it does one of three things: stays silent, shows
 * a message popup with a picture chosen by error category, or, for a cash shortage, opens a
 * dedicated purchase state and sends an analytics event. All feedback goes out through
 * MainScene.Scene.DispatchNotif, so the command only builds parameters. The boolean result tells
 * the caller whether the error was handled here.
 */
using UnityEngine;
using com.nordevo.fw.unity.notif;
using System.Collections.Generic;
using com.nordevo.project.phonefight.conf;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.fw.unity.file;

namespace com.nordevo.project.phonefight.controller.command
{
    public class CmdProcessError : Command
    {
        private static Dictionary<string, int> bl;

        public CmdProcessError() : base()
        {
        }

        /// <summary>
        /// Returns false when the notification is not an ErrorNotif, when the code has no message,
        /// or when a cash shortage has no matching shop item. Every other path returns true,
        /// including errors that show nothing.
        /// </summary>
        override public bool Execute(Notif n)
        {
            if (!(n is ErrorNotif))
                return false;
            base.Execute(n);

            var error = n as ErrorNotif;
            int error_code = error.Error.Code;
            string err_id = ErrorsConf.GetErrorIDFromErrorCode(error_code);
            string msg = ErrorsConf.GetErrorMessageFromErrorCode(error_code);
            // Codes with a null or empty message return before logging, so they produce neither a
            // log entry nor a popup.
            if (msg == null || msg.Length < 1)
                return false;

            DebugUtils.ERROR("ErrorId = " + err_id + " / ErrorCode = " + error_code);

            // IDs in UnpromptedErrorsWhenCathed are logged and reported as handled without any
            // popup.
            if (ErrorsConf.UnpromptedErrorsWhenCathed.Contains(err_id))
                return true;

            PopupMessageParam param;
            // Any code up to and including 1000 gets the no-network picture whatever its ID.
            // Because this test comes before the ID switch, code 404 shows this popup even if its
            // ID were a cash-shortage ID.
            if (error_code <= 1000)
            {
                param = new PopupMessageParam();
                param.Message = msg;
                param.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_no_network", "popupmessage");
                MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", param));

                return true;
            }
            else if (err_id.Contains("__FB"))
            {
                if (err_id == "INT_ERR_ID__FB_IOS6_SETTINGS_OFF")
                {
                    param = new PopupMessageParam();
                    param.Message = msg;
                    param.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_fb_connect", "popupmessage");
                    MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", param));
                    return true;
                }

                return true;
            }

            switch (err_id)
            {
                case "INT_ERR_ID__NOT_ENOUGH_CASH":
                    // UserInfo is cast directly, so for this ID it must hold an IPurchasable or
                    // the cast throws.
                    IPurchasable purch = (IPurchasable)(n as ErrorNotif).Error.UserInfo;
                    // The "popupnec" state is entered only when the database has a shop item for
                    // this purchasable; otherwise false leaves the error to the caller.
                    if (MainScene.Scene.DbManager.GetNECShopItem(purch) != null)
                    {
                        var necParam = new PopupNECParam();
                        necParam.Purchasable = purch;
                        MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupnec", necParam));

                        if (purch.Price is GainLoss)
                        {
                            var gl = (GainLoss)purch.Price;
                            bool isSeeSim = gl.TargetPropId == "state.StrongCurrency";
                            bool isSeeCoin = gl.TargetPropId == "state.WeakCurrency";
                            bool isSeeEnergy = gl.TargetPropId == "state.ActionNRJ";
                            // Analytics is sent only for a GainLoss price on one of three
                            // properties. The nested ternary picks the event name, e.g.
                            // TargetPropId "state.WeakCurrency" gives "NecViewCoins".
                            if (isSeeSim || isSeeCoin || isSeeEnergy)
                            {
                                AnalyticsNotif analyticsNotif = new AnalyticsNotif();
                                analyticsNotif.InitSimpleEvent(isSeeSim ? "NecViewSims" : isSeeCoin ? "NecViewCoins" : "NecViewNrj");
                                MainScene.Scene.DispatchNotif(analyticsNotif);
                            }
                        }

                        return true;
                    }

                    return false;

                case "INT_ERR_ID__NOT_ENOUGH_CASH_VIDEO":
                    param = new PopupMessageParam();
                    param.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_no_video", "popupmessage");
                    param.Message = msg;
                    MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", param));
                    return true;

                // Both IDs share the shop picture and the same message handling.
                case "INT_ERR_ID__NOT_ENOUGH_CASH_INAPPPURCHASE":
                case "INT_ERR_ID__NOT_IN_TIME":
                    param = new PopupMessageParam();
                    param.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_no_shop", "popupmessage");
                    param.Message = msg;
                    MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", param));
                    return true;

                case "INT_ERR_ID__WEBVIEW_CONTENT_UNAVAILABLE":
                    param = new PopupMessageParam();
                    param.Message = msg;
                    param.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_no_network", "popupmessage");
                    // Unlike the other popups, closing this one dispatches a state change back to
                    // "main".
                    param.CloseTouchNotif = new SetStateNotif("NTF_CMD_SET_STATE", "main", null);
                    MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", param));
                    return true;

                // Any ID above code 1000 that matched nothing earlier gets the default error
                // picture.
                default:
                    param = new PopupMessageParam();
                    param.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_error_default", "popupmessage");
                    param.Message = msg;
                    MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", param));
                    return true;
            }
        }
    }
}
