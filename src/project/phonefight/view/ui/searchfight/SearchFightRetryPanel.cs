/*
 * Shows a white panel with a separator header on top, a localized error message and a retry
 * button. When the button is activated, the panel dispatches its own RETRY notification for
 * whatever listens to it. The position of every part comes from the background shape, so the
 * background must exist and be sized before the alignment calls run.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.searchfight
{
	public class SearchFightRetryPanel : Container
	{
		/// <summary>
		/// Notification type sent on retry; listeners match against this exact string.
		/// </summary>
		public const string RETRY = "SearchFightRetryPanel_RETRY" ;

		public Shape header ;
		public Shape bg ;
		public MobiTextField messageTxt ;
		public MobiBt bt ;
		public TextField btTxt ;

		public SearchFightRetryPanel()
		{
			Y = MobiDisplay.Get(100);

			header = Pools.Shape.Create("smartfooter_top_separator");

			// The background spans the full scene width and is a scaled 486 units high, and it
			// fixes the reference bounds for the header, button and message.
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(UnityEngine.Color.white), MainScene.WIDTH, MobiDisplay.Get(486)) ;
			bg.Interactive = true ;

			messageTxt = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center) ;
			messageTxt.Text = MobiString.GetString("txt_shared_wording", "SEARCH_FIGHT_ERROR_MESSAGE") ;

			bt = new MobiBt("shared_smartface_bt") ;
			btTxt = Pools.TextField.Create("font_tekton_38") ;
			btTxt.Text = MobiString.GetString("txt_shared_wording", "SEARCH_FIGHT_ERROR_BT") ;

			AddChild(bg) ;
			AddChild(this.header) ;
			AddChild(messageTxt) ;
			AddChild(bt) ;
			AddChild(btTxt) ;

			// The header sits against the top of the background, the button in its bottom-right
			// corner moved a scaled 30 on Y, and the message centred and moved a scaled 64 on Y.
			UDisplay.juxt(this.header, bg, DisplayAlign.Top) ;
			UDisplay.align(bt, bg, DisplayAlign.BottomRight).Y += MobiDisplay.Get(30) ;
			// The button text is centred on the button only after the button has been placed, so
			// this line must stay after the button's alignment.
			UDisplay.align(btTxt, bt, DisplayAlign.Center) ;
			UDisplay.align(messageTxt, bg, DisplayAlign.Center).Y += MobiDisplay.Get(64) ;

			bt.AddNotifListener(BtNotif.ACTIVATE, onRetry) ;
		}

		private void onRetry(Notif n)
		{
			DispatchNotif(new Notif(RETRY, true)) ;
		}

		/// <summary>
		/// Destroys the header, if there is one, and the message field, then runs the base
		/// teardown.
		/// </summary>
		public override void Destroy ()
		{
			if (this.header != null)
			{
				this.header.Destroy() ;
			}

			messageTxt.Destroy() ;

			base.Destroy();
		}
	}
}
