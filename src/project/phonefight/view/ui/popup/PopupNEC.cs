using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.db.vo;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.furniture.common;
using com.nordevo.project.phonefight.view.ui.overlay;
using Alsarex;
using UnityEngine;
using com.nordevo.project.phonefight.view.exceptions;
using com.nordevo.project.phonefight.view.display.vo;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.utils;
using com.nordevo.project.phonefight.view.assets;
using com.nordevo.project.phonefight.view.ui.headers.panels;
using com.nordevo.project.phonefight.view.ui.headers;
using com.nordevo.fw.unity.constant;
using com.nordevo.fw.unity.debugging;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.task;
using com.nordevo.fw.unity.util.delayedcall;
using com.nordevo.project.phonefight.controller.@event;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.math.magic;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.gainandloss.enums;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.shared.vo;
using com.nordevo.project.phonefight.view.ui.furniture;
using com.nordevo.project.phonefight.view.ui.furniture.building;
using com.nordevo.project.phonefight.view.ui.furniture.labo;
namespace com.nordevo.project.phonefight.view.ui.popup{
	/// <summary>
	/// Popup shown when the player cannot afford something. The header is added in Open, after
	/// base.Open, so it is placed over the content.
	/// </summary>
	public class PopupNEC : Popup {

		private NECDetails contentNEC;
		private NECHeader headerNEC;

		public PopupNEC(PopupNECParam param) 
		{
			popupParam = param;
			contentNEC = new NECDetails(param);
			// The content must be set before Open so the base popup can lay it out.
			popupParam.DisplayContent = contentNEC;
			
			headerNEC = new NECHeader(param);
		}
		
		public void update()
		{
			contentNEC.update();
		}
		
		public override void Open ()
		{
			base.Open ();
			AddChild(headerNEC);
		}
		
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
