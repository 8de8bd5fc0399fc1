/*
 * Runs the geolocation permission flow as a command. Execute returns false straight away when
 * access is already authorized; otherwise it returns true and the flow continues through
 * callbacks. With status None, it first shows an incentive popup. Accepting that popup locks the
 * view and starts geolocation, while closing it only shows a "no geoloc" popup. Any other status
 * starts geolocation directly, and the status-change callback then unsubscribes, unlocks the view
 * and, unless access was granted, shows a denied popup at most once per configured number of days.
 */
using System;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.@file;
using com.nordevo.project.phonefight.model.geoloc;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.fw.unity.utils;


namespace com.nordevo.project.phonefight.controller.command.user
{
    public class CmdStartGeoloc : Command
	{
		public CmdStartGeoloc() : base()
		{
			
		}

        /// <summary>
        /// Only the None status goes through the incentive popup first; every other non-authorized
        /// status calls StartGeoloc right away, with no popup and no view lock.
        /// </summary>
        override public bool Execute(Notif n)
        {
            if (mGeo.Status == GeolocManager.GeoStatus.Authorized)
            {
                return false;
            }
            else if (mGeo.Status == GeolocManager.GeoStatus.None)
            {
                openPrepopup();
                return true; // will execute asynchronously
            }
            else
            {
                startGeoloc();
                return true; // will execute asynchronously
            }
        }

        private void openPrepopup()
        {
            PopupMessageParam p = new PopupMessageParam ();
			p.Message = MobiString.GetString ("txt_shared_wording", "POPUP_GEOLOC_INCENTIVE_TEXT");
			p.MessagePictureSpriteAssetID = new SpriteAssetID ("popup_message_no_geoloc", "popupmessage");
			p.MessageActionText = MobiString.GetString ("txt_shared_wording", "POPUP_GEOLOC_INCENTIVE_BT_TEXT");
			// Accept continues to the system request, while the close touch goes to an
			// informational popup and never calls StartGeoloc.
			p.MessageAction = new com.nordevo.project.phonefight.view.ui.popup.Action (onPrepopupClosedOk);
			p.CloseTouchAction = new com.nordevo.project.phonefight.view.ui.popup.Action (onPrepopupClosedKo);

			MainScene.Scene.DispatchNotif (new PopupMessageNotif("popup_mesage_notif_popup", p));

            AnalyticsNotif atcNotif = new AnalyticsNotif ();
            atcNotif.InitSimpleEvent ("GeoPopupView");

			MainScene.Scene.DispatchNotif ( atcNotif );
        }

        private void onPrepopupClosedOk()
        {
            AnalyticsNotif atcNotif = new AnalyticsNotif (); atcNotif.InitSimpleEvent ("GeoPopupClickYes");
			MainScene.Scene.DispatchNotif ( atcNotif );
            // This lock is released by the unlock in onStatusChanged, which only runs once
            // StartGeoloc reports a status change.
            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", "CmdStartGeoloc"));

            startGeoloc();
        }

        private void startGeoloc()
        {
            // The listener is added before StartGeoloc so that a change reported during that call
            // is still caught; onStatusChanged removes it, so each start handles exactly one
            // change.
            mGeo.AddNotifListener("onGeoStatusChanged", onStatusChanged);
            mGeo.StartGeoloc();
        }

        private void onPrepopupClosedKo()
        {
            AnalyticsNotif atcNotif = new AnalyticsNotif (); atcNotif.InitSimpleEvent ("GeoPopupClickNo");
			MainScene.Scene.DispatchNotif ( atcNotif );
            // Open "no geoloc" popup
            openDeniedPopupWhenGeoStatusIsNone();
        }

        private void openDeniedPopupWhenGeoStatusIsNone()
        {
            PopupMessageParam p = new PopupMessageParam();
            p.Message = MobiString.GetString("txt_shared_wording", "POPUP_GEOLOC_NONE_TEXT");
            p.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_no_geoloc", "popupmessage");
            p.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_GEOLOC_NONE_BT_TEXT");

            MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", p));
        }

        private void onStatusChanged(Notif n)
        {
            mGeo.RemoveNotifListener("onGeoStatusChanged", onStatusChanged);
            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "CmdStartGeoloc"));

            if (mGeo.Status == GeolocManager.GeoStatus.Authorized)
            {
                return; // System accepted geoloc.
            }

            // Did the user already answered "no" at least once ?
            double delay = mDb.GameSettings.GetDouble("DelayDuringWhichGeolocPopupIsNotPromptedInDays");
            string s = MainScene.Scene.PPHelper.GetString("LastTimeGeolocPopupHasBeenPrompted", string.Empty);
            // With no stored date, DateTime.MinValue makes the elapsed time huge, so the first
            // denial always shows the popup.
            DateTime date = (s.Length > 0 ? DateUtils.DateFromString(s) : DateTime.MinValue);
            TimeSpan timeElapsedSinceLastPromptByPopup = DateTime.UtcNow.Subtract(date);
            if (timeElapsedSinceLastPromptByPopup.TotalDays < delay)
            {
                return; // do not prompt
            }

            // Open "geoloc denied" popup
            // Register last time we promp user and enter "unused geoloc"
            s = DateUtils.DateToString(DateTime.UtcNow, true);
            // The timestamp is saved before the popup opens, so the day throttle applies from this
            // prompt even if the app stops right after.
            MainScene.Scene.PPHelper.SetString("LastTimeGeolocPopupHasBeenPrompted", s);
			MainScene.Scene.PPHelper.Save();

            openDeniedPopupWhenGeoStatusIsDenied();
        }

        private void openDeniedPopupWhenGeoStatusIsDenied()
        {
            PopupMessageParam p = new PopupMessageParam();
            p.Message = MobiString.GetString("txt_shared_wording", "POPUP_GEOLOC_DENIED_TEXT");
            p.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_no_geoloc", "popupmessage");
            p.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_GEOLOC_DENIED_BT_TEXT");

            MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", p));
        }

        private GeolocManager mGeo
        {
            get { return (MainScene.Scene.GeolocManager); }
        }

        private DbManager mDb
        {
            get { return (MainScene.Scene.DbManager); }
        }
    }
}
