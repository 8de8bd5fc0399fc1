/*
 * Carries the settings for one message popup: the picture, the callback, notif and caption behind
 * the button, and optional header and footer display objects. initValues fixes the width at 610
 * scaled units with no side padding, and MessagePopup centres its blocks against that width.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupMessageParam : PopupParam
	{
		protected SpriteAssetID	messagePictureSpriteAssetID;
		
		protected Notif	messageActionNotif;
		protected string messageActionText;
		protected Action messageAction;
			
		protected bool hasMobiFace;
		
		protected DisplayObject messageHeaderContent;
		protected DisplayObject messageFooterContent;
		
		public PopupMessageParam()
		{
			initValues();
		}
		
		public PopupMessageParam(Hashtable jsParam)
		{
			initValues();
			FromHashtable(jsParam);
		}
		
		public PopupMessageParam(string jsParam)
		{
			initValues();
			FromJson(jsParam);
		}
		
		public override void initValues()
		{
			base.initValues();
			hasMobiFace = false;
			// 610 matches the footer content, which right-aligns its button at the same value.
			ForcedWidth = MobiDisplay.Get(610f);
			PaddingLeft = MobiDisplay.Get(0);
			PaddingRight = MobiDisplay.Get(0);
		}
		
		public SpriteAssetID MessagePictureSpriteAssetID {
			get {
				return messagePictureSpriteAssetID;
			}
			
			set {
				messagePictureSpriteAssetID = value;
			}
		}
		
		/// <summary>
		/// A non-null notif or text makes MessagePopup show the button; the notif is dispatched on
		/// the scene when the button is tapped.
		/// </summary>
		public Notif MessageActionNotif {
			get {
				return messageActionNotif;
			}
			
			set {
				messageActionNotif = value;
			}
		}
		
		public string MessageActionText {
			get {
				return messageActionText;
			}
			
			set {
				messageActionText = value;
			}
		}
		
		/// <summary>
		/// Called when the button is tapped, before MessageActionNotif is sent; on its own it does
		/// not make the button appear.
		/// </summary>
		public Action MessageAction {
			get {
				return messageAction;
			}
			
			set {
				messageAction = value;
			}
		}
		
		public bool HasMobiFace {
			get {
				return hasMobiFace;
			}
			
			set {
				hasMobiFace = value;
			}
		}
		
		/// <summary>
		/// MessagePopup destroys this object in its own Destroy.
		/// </summary>
		public DisplayObject MessageFooterContent {
			get {
				return messageFooterContent;
			}
			
			set {
				messageFooterContent = value;
			}
		}
		
		public DisplayObject MessageHeaderContent {
			get {
				return messageHeaderContent;
			}
			
			set {
				messageHeaderContent = value;
			}
		}
	}
}
