/*
 * Builds the body of a message popup from a PopupMessageParam. It can hold footer content, an
 * action button with its caption, the message text, a picture and header content, stacked one
 * after another at growing Y and centred against param.ForcedWidth. A running posY carries the
 * stacking offset from one block to the next, and a white strip closes the stack. Tapping the
 * button runs the param's callback, notif or fallback JSON command, then signals close_popup.
 * Destroy releases the parts this class built or was handed.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;
using System;
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.fw.unity.view;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.fw.unity.utils;
namespace com.nordevo.project.phonefight.view.ui.popup{
	public class MessagePopup : Container
	{
		
		public Shape 					icon;
		public MobiBt 					actionBt;		
		public MobiTextField			messageTxt;
		public TextField				actionTxt;
		
		public DisplayObject			footerContent;
		public DisplayObject			headerContent;

		public Shape blank;
		
		/// <summary>
		/// Running vertical offset: each block that is placed adds its height plus a gap (6 units,
		/// or 40 after the button), so the next block starts beyond it. Example: a 100-high footer
		/// leaves posY at 100 + Get(6).
		/// </summary>
		private float posY;
		/// <summary>
		/// Kept after construction because onActionActivate reads the action fields from it when
		/// the button is tapped.
		/// </summary>
		private PopupMessageParam param;
		
		public MessagePopup(PopupMessageParam p)
		{
			param = p;
			
			posY = 0f;

			// footer
			if(param.MessageFooterContent != null)
			{
				footerContent = param.MessageFooterContent;
				// Centres the block within the forced width: with ForcedWidth 610 and a block 200
				// wide, X = 205.
				footerContent.X = (param.ForcedWidth-footerContent.Width)/2;
				footerContent.Y = posY;
				posY += footerContent.Height + MobiDisplay.Get(6);
				
				AddChild(footerContent);	
			}
			
			// Action
			actionBt = new MobiBt("popup_message_action_bt");
			actionBt.AddNotifListener(BtNotif.ACTIVATE,onActionActivate);
			// X is set even when the button is not shown, because the caption and the icon both
			// align against the button's position.
			actionBt.X = (param.ForcedWidth - actionBt.Width)/2;

			// The button is shown, and takes vertical space, only when tapping it has a notif to
			// send or a caption to show; a MessageAction alone does not make it appear.
			if(param.MessageActionNotif != null || param.MessageActionText != null)
			{
				actionBt.Y = posY;
				AddChild(actionBt);
				posY += actionBt.Height + MobiDisplay.Get(40);
			}
			

			actionTxt	= Pools.TextField.Create("font_tekton_38");
			if(param.MessageActionText != null)
			{
				actionTxt.Text = param.MessageActionText;
				// The caption is centred on the button so it sits over it as its label, and it is
				// only added when text is set.
				UDisplay.align(actionTxt, actionBt, DisplayAlign.Center);
				AddChild(actionTxt);
			}
			

			// message text
			messageTxt = new MobiTextField("font_tekton_38",MobiTextField.MobiTextFieldAlign.Center);
			DebugUtils.Channel("debugSam").LogError("PosY : "+posY);
			if(param.Message != null)
			{
				messageTxt.Text = param.Message;
				messageTxt.X = (param.ForcedWidth-messageTxt.Width)/2;
				messageTxt.Y = posY;
				AddChild(messageTxt);
				posY += messageTxt.Height + MobiDisplay.Get(6);
				MainAlsarex.Debug(messageTxt.Height.ToString());
			}

			// Icon 
			icon		= Pools.Shape.Create();
	
			if(param.MessagePictureSpriteAssetID != null)
			{
				icon.SpriteAssetID = param.MessagePictureSpriteAssetID;
				icon.Y	= posY;
				// Horizontal position comes from the button, so the picture shares the button's
				// centre line whether or not the button was added.
				UDisplay.alignH(icon, actionBt, DisplayAlign.Center);
				AddChild(icon);
				posY += icon.Height + MobiDisplay.Get(6);
			}

			
			// header 
			if(param.MessageHeaderContent != null)
			{
				headerContent = param.MessageHeaderContent;
				headerContent.X = (param.ForcedWidth-headerContent.Width)/2;
				headerContent.Y = posY;
				posY += headerContent.Height + MobiDisplay.Get(6);
				
				AddChild(headerContent);	
			}

			// final adjustements
			blank = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE),param.ForcedWidth,MobiDisplay.Get(4));
			blank.Y = posY;
			AddChild(blank);
		}
		
		
		
		private void onActionActivate(Notif n){
			// The CloseTouchJson command is a fallback, sent only when neither a callback nor a
			// notif is configured.
			if(param.MessageAction == null && param.MessageActionNotif == null && param.CloseTouchJson != null)
					MainScene.Scene.DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION",true,param.CloseTouchJson));
			if(param.MessageAction != null)
				param.MessageAction();
			if(param.MessageActionNotif != null)
				MainScene.Scene.DispatchNotif(param.MessageActionNotif);
			// Sent last, after every configured action has run, so closing follows the action's
			// effects.
			DispatchNotif(new Notif("close_popup",true));
		}
		
		public override void Destroy ()
		{
			DebugUtils.Channel("sam").LogError("MessagePopup Destroy");
			// Header and footer content come in through the param, yet this popup destroys them,
			// so a caller must not reuse them after Destroy.
			if(footerContent != null)
			{
				footerContent.Destroy();
			}
			if(headerContent != null)
			{
				headerContent.Destroy();
			}
			
			actionBt.Destroy();
			
			messageTxt.Destroy();
			actionTxt.Destroy();	
			
			icon.Destroy();
			
			base.Destroy(); 
			
			param = null;
		}
		
		
		
	}
}
