/*
 * Builds the footer content of a message popup: a Facebook-connect button with a localised
 * caption. For the default button sprite it also shows a bubble with the number of gains granted
 * on first connection. Tapping the button asks the scene to try a Facebook login and then signals
 * close_popup.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupMessageFacebookConnectFooterContent : Container
	{
		private const string		_SPRITE_ID_BT_FB_CONNECT	= "popup_message_fb_connect_bt";

		private MobiBt				bt;
		private TextField 			btTxt;
		private TextField			gainTxt;
		private ExpandableBar		gainBubble;
		
		public PopupMessageFacebookConnectFooterContent() : this(_SPRITE_ID_BT_FB_CONNECT)
		{

		}
		
		public PopupMessageFacebookConnectFooterContent(string btSpriteID)
		{
			// BT
			bt = new MobiBt(btSpriteID);
			// Right-aligns the button at 610 scaled units, the same width PopupMessageParam sets
			// as ForcedWidth.
			bt.X = MobiDisplay.Get (610) - bt.Width;
			bt.AddNotifListener(BtNotif.ACTIVATE,onActivate);
			AddChild(bt);

			// txt
			btTxt = Pools.TextField.Create("font_tekton_32_white");
			btTxt.Text	= MobiString.GetString("txt_shared_wording", "POPUP_FB_CONNECT_INCENTIVE_BT_TEXT");
			btTxt.X= bt.X + MobiDisplay.Get (90);
			// Centred vertically on the button, then raised by 16 units.
			UDisplay.alignV(btTxt, bt, DisplayAlign.Center).Y += -MobiDisplay.Get (16); 
			AddChild(btTxt);

			// Specific for the connect presentation popup
			if(btSpriteID != _SPRITE_ID_BT_FB_CONNECT)
			{
				bt.Y -= MobiDisplay.Get (8);
				return;
			}

			gainTxt		= Pools.TextField.Create("font_tekton_25");
			gainTxt.Text 	= "+" + MainScene.Scene.DbManager.GameSettings.GetInt("FbFirstConnecionGainSims");
			// The bubble is 1.5 times the text width, so the centred text leaves a quarter of its
			// width free on each side.
			gainBubble	= new ExpandableBar(UnityEngine.Color.white, gainTxt.Width * 1.5f,"shared_bar_ending_white_40", ExpandableBar.ExpandableBarEndingSide.BothInverted);
			gainBubble.X = MobiDisplay.Get (500);
			gainBubble.Y = MobiDisplay.Get (40);
			AddChild(gainBubble);
			UDisplay.align(gainTxt, gainBubble, DisplayAlign.Center);
			AddChild(gainTxt);
		}
		
		
		private void onActivate(Notif n){
			MainScene.Scene.DispatchNotif(new Notif("NTF_CMD_FB_TRY_LOGIN",true));
			DispatchNotif(new Notif("close_popup",true));
		}
	}
}
