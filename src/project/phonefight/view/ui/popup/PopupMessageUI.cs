/*
 * Shows message popups one at a time from a first-in first-out queue. PushMessage queues a param
 * and shows it at once when no popup is open. Each close shows the next queued param, and an EMPTY
 * notif is dispatched once the queue runs dry. Each message is a MessagePopup placed as the
 * display content of a generic Popup.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui.popup;
using System;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.view;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.view.ui.mobiface;
namespace com.nordevo.project.phonefight.view.ui.popup{
	public class PopupMessageUI : PopupUI {
		
		public const string EMPTY = "PopupMessageUI_EMPTY";
		
		protected List<PopupMessageParam> messageQueue;
		protected PopupMessageParam currentParam;		
		protected MessagePopup messagePopup;
		protected List<String> additionalAssets;
		
		public PopupMessageUI()
		{
			Name = "PopupMessageUI";
			messageQueue = new List<PopupMessageParam>();
		}

		/// <summary>
		/// Empty, because messages arrive only through PushMessage.
		/// </summary>
		public override void SetParams(object param)
		{
		}
		public override void InitializeUI ()
		{
		}
		
		public bool PushMessage(PopupMessageParam param)
		{
			messageQueue.Add(param);
			if(popup == null)
			{
				ShowNextMessage();
			}
			return true;
		}
		
		private void ShowNextMessage()
		{
			if(messageQueue.Count > 0)
			{
				currentParam = messageQueue[0];
				// Taken out of the queue before being shown, so IsEmpty then depends on popup
				// alone.
				messageQueue.Remove(currentParam);
				ShowMessage();
			}else
			{
				DispatchNotif(new Notif(EMPTY));
			}
		}
		
		public bool IsEmpty
		{
			get { return popup == null && messageQueue.Count == 0; }
		}
		
		private void ShowMessage()
		{			
			messagePopup = new MessagePopup(currentParam);
			currentParam.DisplayContent = messagePopup;
			popup = new Popup(currentParam);
			// Every message is placed at the same fixed z level of -1470.
			popup.ZLevel = -1470;
			popup.Open ();

			AddChild(popup);
		}
		
		protected override void onPopupClose(Notif n)
		{
			popup.Close ();
			popup = null;
			// A non-empty AfterCloseStateId asks for that state before the next message is shown.
			if(currentParam.AfterCloseStateId != string.Empty && currentParam.AfterCloseStateId != null)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE",currentParam.AfterCloseStateId, null));
			}
			// Cleared before ShowNextMessage so the next param replaces it, or none is left when
			// the queue is empty.
			currentParam = null;
			ShowNextMessage();
		}
		
		public override void Destroy ()
		{
			base.Destroy ();
		}
	}
}
