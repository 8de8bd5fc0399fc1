/*
 * Builds the gains block used as header content in a message popup. It shows an icon chosen by the
 * kind of reward action, a bubble placed to the icon's right, and a GainDisplayer for the given
 * gain laid over the bubble.
 */
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupMessageGainsHeaderContent : Container
	{
		/// <summary>
		/// Kinds of reward action; only the icon sprite depends on the chosen kind. None has no
		/// case in the switch below, so its icon gets no sprite there.
		/// </summary>
		public enum PopupMessageGainsType
		{
			None		= 0,
			FacebookConnect,
			FacebookShare,
			FacebookInvite,
			FacebookLike,
			WatchVideo,
			DownloadApp,
			RateApp,
		}

		private Shape			gainBubble;
		private GainDisplayer	gainDisplayer;
		private Shape			gainIcon;

		private GainLoss		gain;

		public PopupMessageGainsHeaderContent(PopupMessageGainsType type, GainLoss gl)
		{
			// gain part
			gainBubble			= Pools.Shape.Create("popup_message_gain_bubble");
			gainIcon			= Pools.Shape.Create();
			gainDisplayer		= new GainDisplayer(gl);

			switch(type)
			{
				case PopupMessageGainsType.FacebookConnect:
					gainIcon.SpriteAssetID	= new SpriteAssetID("popup_message_gain_fb_connect","popupmessage");
					break;
				
				case PopupMessageGainsType.FacebookInvite:
					gainIcon.SpriteAssetID	= new SpriteAssetID("popup_message_gain_fb_invite","popupmessage");
					break;

				case PopupMessageGainsType.FacebookShare:
					gainIcon.SpriteAssetID	= new SpriteAssetID("popup_message_gain_fb_share","popupmessage");
					break;

				// FacebookLike reuses the connect icon, and DownloadApp and RateApp share the app
				// icon.
				case PopupMessageGainsType.FacebookLike:
					gainIcon.SpriteAssetID	= new SpriteAssetID("popup_message_gain_fb_connect","popupmessage");
					break;

				case PopupMessageGainsType.WatchVideo:
					gainIcon.SpriteAssetID	= new SpriteAssetID("popup_message_gain_video","popupmessage");
					break;

				case PopupMessageGainsType.DownloadApp:
					gainIcon.SpriteAssetID	= new SpriteAssetID("popup_message_gain_app","popupmessage");
					break;


				case PopupMessageGainsType.RateApp:
					gainIcon.SpriteAssetID	= new SpriteAssetID("popup_message_gain_app","popupmessage");
					break;

			}

			// Children are added before positioning. The bubble's X is taken from the icon's
			// width, which depends on the sprite set above.
			AddChild(gainIcon);
			AddChild(gainBubble);
			AddChild(gainDisplayer);

			// Example: an icon 80 wide puts the bubble at X = 80 + Get(10). The gain display is
			// then left-aligned in the bubble and moved 50 units in.
			gainBubble.X		= gainIcon.Width + MobiDisplay.Get(10);
			gainBubble.Y		= MobiDisplay.Get(-8);
			UDisplay.align(gainDisplayer, gainBubble, DisplayAlign.Left).X += MobiDisplay.Get(50);
		}
	}
}
