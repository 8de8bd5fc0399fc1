/*
 * Builds a fixed leaderboard panel made of a background, a localized message and a button with a
 * localized caption over it. Pressing the button reads a leaderboard URL from the scene's
 * DbManager and dispatches a "navToUrl" StringNotif that carries it. Lock only passes the state on
 * to the button.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.care
{
	public class LeaderBoardModul: Container
	{
		public Shape bg;

		public TextField message;
		public MobiBt bt;
		public TextField btTxt;
		public LeaderBoardModul(){

			bg=Pools.Shape.Create("care_leaderboard_bg");
			AddChild(bg);

			message=Pools.TextField.Create("font_tekton_38");
			message.Text=MobiString.GetString("txt_shared_wording","CARE_LEADERBOARD_MESSAGE");
			message.ForcedZValue = -900;
			AddChild(message);

			bt=new MobiBt("care_leaderboard_bt");
			AddChild(bt);

			btTxt=Pools.TextField.Create("font_tekton_38");
			btTxt.ForcedZValue = -900;
			AddChild(btTxt);
			btTxt.Text=MobiString.GetString("txt_shared_wording","CARE_LEADERBOARD_BUTTON");

			bt.X=MobiDisplay.Get(34);
			bt.Y=MobiDisplay.Get(80);

			// Centres the caption on the button, so this has to follow the bt.X and bt.Y
			// assignments; if the button moves afterwards, the caption stays behind.
			UDisplay.align(btTxt, bt, DisplayAlign.Center).Y+=MobiDisplay.Get(0);

			// The message lines up with the button's left edge and sits below it.
			message.X=bt.X;
			message.Y=MobiDisplay.Get(164);


			bt.AddNotifListener (BtNotif.ACTIVATE, onBtActivate);

		}

		private void onBtActivate (Notif n)
		{			
			// The URL is looked up on each press, not when the panel is built.
			string url=MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_leaderboard");
			MainScene.Scene.DispatchNotif (new StringNotif (
					                    "navToUrl",
					                    true,url));			
		}

		public void Lock(bool isLocked = true){
			bt.Lock(isLocked);
		}

	}

}
