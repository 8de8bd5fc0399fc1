/*
 * Base for popup screens: SetParams turns any incoming parameter into a PopupParam, InitializeUI
 * builds a Popup from it, and the constructor subscribes to "close_popup" and "force_close_popup".
 * A normal close destroys the popup, then moves to AfterCloseStateId if one is set, else to the
 * previous state; a forced close only destroys it. Destroy unsubscribes both names and disposes of
 * the popup.
 */
using System.Collections;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	using com.nordevo.fw.unity.model;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.fw.unity.view.display;
	using com.nordevo.fw.unity.view.display.materials;
	using com.nordevo.project.phonefight.enums;
	using com.nordevo.project.phonefight.notif;
	using com.nordevo.project.phonefight.view.display;

	public class PopupUI : MobiMasterUI
	{
	
		/// <summary>
		/// Declared with new, hiding a popup member of the base class.
		/// </summary>
		protected new Popup popup;

		protected PopupParam popupParam;

		public PopupUI() : base() {
			AddNotifListener("close_popup", onPopupClose);
			AddNotifListener("force_close_popup", onPopupForceClose);
		}

		/// <summary>
		/// After any call popupParam is non-null: a PopupParam is used as is, a Hashtable is read
		/// from its "PopupUI" sub-table when present, and anything else, including null, yields a
		/// default PopupParam.
		/// </summary>
		public override void SetParams (object param)
		{
			DebugMM.ALSAREX.LogError("PopupUI SetParams");

			if(param is PopupParam) {
				popupParam = (PopupParam) param;
			} else if (param is Hashtable) {
				popupParam = new PopupParam();
				if(((Hashtable) param)["PopupUI"] != null) {
					popupParam.FromHashtable( (Hashtable) ((Hashtable) param)["PopupUI"]);
				}
			} else {
				popupParam = new PopupParam();
			}
		}

		public override void InitializeUI() {
			base.InitializeUI();
			popup = new Popup(popupParam);
			popup.Open(); 	
			AddChild(popup);
		}

		protected virtual void onPopupClose(Notif n) {
			destroyPopup();
			if(popupParam != null) {
				if(popupParam.AfterCloseStateId != string.Empty && popupParam.AfterCloseStateId != null) {
					DispatchNotif(
						new SetStateNotif("NTF_CMD_SET_STATE", popupParam.AfterCloseStateId)
					);
					return;
				}
			}
			DispatchNotif(
				new SetStateNotif("NTF_CMD_SET_PREVIOUS_STATE")
			);
		}

		protected virtual void onPopupForceClose(Notif n) {
			destroyPopup();
		}

		public StatesManager StatesManager
		{
			get
			{ 
				return Scene.DefaultScene.StatesManager;
			}
		}

		public override void Destroy()
		{
			RemoveNotifListener("close_popup", onPopupClose);
			RemoveNotifListener("force_close_popup", onPopupForceClose);
			destroyPopup ();
			base.Destroy();
		}

		/// <summary>
		/// Safe to call repeatedly: the null check and the reset to null mean the second call does
		/// nothing.
		/// </summary>
		protected void destroyPopup() {
			if(popup != null) {
				popup.RemoveNotifListener("close_popup", onPopupClose);
				popup.RemoveNotifListener("force_close_popup", onPopupForceClose);
				popup.Close();
				popup = null;
			}
		}

	}
}
