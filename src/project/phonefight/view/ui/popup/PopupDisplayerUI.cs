/*
 * Queues popups and shows them one at a time. Each SetParams call that carries a PopupParam
 * appends a new Popup, and then the head of the queue is shown if nothing is displayed. When the
 * current popup dispatches "close_popup", the reference is cleared and the next queued popup is
 * shown. The queue list is created lazily by the PopupListe property.
 */
using com.nordevo.fw.unity.view.display;
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.notif;
using System.Collections.Generic;


namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupDisplayerUI : UI
	{

		protected List<Popup> popupListe;
		protected Popup currentPopup;

		public PopupDisplayerUI() : base()
		{

			AddNotifListener("popup_closed", onPopupClosed);
		}

		private void onPopupClosed(Notif n)
		{
			displayNextPopup();
		}

		public override void SetParams (object param)
		{
			PopupParam popupParam = null;
			if (param is PopupParam)
			{
				popupParam = (PopupParam)param;
				
			}
			
			if (popupParam != null)
			{
				// Params of any other type add nothing, but they still trigger displayPopups.
				PopupListe.Add(new Popup(popupParam));
			}
			displayPopups();
		}

		public void displayPopups()
		{
			if (currentPopup == null)
			{
				displayNextPopup();
			}
		}

		private void displayNextPopup()
		{
			// This goes through the property, so the list exists before it is read; the direct
			// field accesses below rely on that.
			if (PopupListe.Count > 0)
			{
				currentPopup = popupListe[0];
				// Every shown popup gets this listener; without it currentPopup would never be
				// cleared and the queue would stall.
				currentPopup.AddNotifListener("close_popup", onPopupClose);
				popupListe.RemoveAt(0);
				AddChild(currentPopup);
			}
		}

		private void onPopupClose(Notif n)
		{
			// Clearing the reference lets a later displayPopups call restart the queue after it
			// has run empty.
			currentPopup = null;
			displayNextPopup();
		}

		public List<Popup> PopupListe
		{
			get {
				if (popupListe == null)
				{
					popupListe = new List<Popup>();
				}
				return popupListe;
			}
		}

		public override void InitializeUI ()
		{



		}

		public StatesManager StatesManager{
			get{return Scene.DefaultScene.StatesManager;}
		}

		public override void Destroy ()
		{

			base.Destroy();
			
		}
	}
}
