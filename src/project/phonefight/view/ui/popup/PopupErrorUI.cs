/*
 * Shows error notifications one popup at a time. PushError accepts only ErrorNotif instances and
 * queues them, and it opens a popup at once only when none is showing. Each popup wraps an
 * ErrorDetails body and reuses the PopupParam carried in the error's UserInfo when there is one.
 * It is raised to the error z-level. Closing a popup resets its params and shows the next queued
 * error.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.popup
{
    public class PopupErrorUI : PopupUI
    {
        protected string errorID;
        protected List<ErrorNotif> errorQueue;
        public PopupErrorUI():base()
        {
            Name = "PopupErrorUI";

            errorQueue = new List<ErrorNotif>();
        }
        public override void SetParams(object param)
        {


        }
        public override void InitializeUI()
        {

        }
        public bool PushError(Notif n)
        {
            // Returns false for any other notification, so the caller can tell that it was not
            // taken.
            if (!(n is ErrorNotif))
                return false;

            ErrorNotif error = n as ErrorNotif;
            errorQueue.Add(error);

            if (popup == null)
            {
                ShowNextError();
            }
            return true;
        }
        private void ShowNextError()
        {
            if (errorQueue.Count > 0)
            {
                ErrorNotif error = errorQueue[0];
                // Remove by reference drops the first match, which is the element at index 0 just
                // read.
                errorQueue.Remove(error);
                ShowError(error);
            }
        }
        private void ShowError(ErrorNotif e)
        {
            // Create Popup

            if (e.Error.UserInfo is PopupParam)
            {
                // This is the same object the error carries, so the width and content set below
                // overwrite values on it.
                popupParam = e.Error.UserInfo as PopupParam;
            }
            else
            {
                popupParam = new PopupParam();
            }
            popupParam.ForcedWidth = MobiDisplay.Get(588);
            popupParam.DisplayContent = new ErrorDetails(e);
            popup = new Popup(popupParam);
            popup.ZLevel = ZSortLevel.ERROR_LEVEL;
            popup.Open();
            AddChild(popup);
        }

        protected override void onPopupClose(Notif n)
        {
            popup.Close();
            popup = null;
            // initValues resets the shared param object before the next error is shown, including
            // any param that came from an error's UserInfo.
            popupParam.initValues();
            ShowNextError();
        }
    }
}
