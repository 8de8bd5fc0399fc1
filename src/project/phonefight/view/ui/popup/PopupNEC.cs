/*
 * A popup whose body is an NECDetails and whose header is an NECHeader, both built from the same
 * param. The header is created in the constructor but only added in Open, after base.Open has run.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.utils;
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
namespace com.nordevo.project.phonefight.view.ui.popup{
	public class PopupNEC : Popup {

		private NECDetails contentNEC;
		private NECHeader headerNEC;

		public PopupNEC(PopupNECParam param) 
		{
			popupParam = param;
			contentNEC = new NECDetails(param);
			popupParam.DisplayContent = contentNEC;
			
			headerNEC = new NECHeader(param);
		}
		
		/// <summary>
		/// Passes the refresh on to the details content.
		/// </summary>
		public void update()
		{
			contentNEC.update();
		}
		
		public override void Open ()
		{
			base.Open ();
			AddChild(headerNEC);
		}
		
		/// <summary>
		/// Destroys both parts it created before the base popup.
		/// </summary>
		override public void Destroy() {
			if(contentNEC != null) {
				contentNEC.Destroy();
			}
			if(headerNEC != null)
			{
				headerNEC.Destroy();
			}
			base.Destroy();
		}
	}
}
