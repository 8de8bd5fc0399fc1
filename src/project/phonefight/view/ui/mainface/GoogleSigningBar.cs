/*
 * Shows a toolbar with either a sign-in or a services button, chosen by the user's Google session
 * state. The services button swaps in a second group with the leaderboard and achievements
 * buttons. The bar subscribes to the user model's session change notification to refresh the main
 * button, and Destroy removes that listener. Each touch first sends an analytics event to the
 * scene. Leaderboard and achievements then dispatch a command notification from the bar itself and
 * close the options again.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mainface
{
    /**
	 * Barre d'outil Google comprenant les 4 boutons :
	 * <ul>
	 * 	<li>Connection au Google play</li>
	 * 	<li>Affichage des Google play services</li>
	 * 	<li>Affichage des leaderboard</li>
	 * 	<li>Affichage des achievements</li>
	 * </ul>
	 */ 
	public class GoogleSigningBar : Container
	{
		
		private Shape btSigning;
		private Shape btServices;
		private Shape btLeaderboard;
		private Shape btAchievements;
		
		/// <summary>
		/// Only one of the two containers is attached at a time. OpenOptions and CloseOptions swap
		/// them.
		/// </summary>
		private Container mainBtContainer;
		private Container optionsBtContainer;
		
		public GoogleSigningBar()
		{
			
			btSigning = Pools.Shape.Create("shared_main_bt_google");
			btSigning.Interactive = true;
			btSigning.AddNotifListener(TouchNotif.UP, onSigningUp);
			
			btServices = Pools.Shape.Create("shared_main_bt_google_game_services");
			btServices.Interactive = true;
			btServices.AddNotifListener( TouchNotif.UP, onServiesUp);
			
			btLeaderboard = Pools.Shape.Create("shared_main_bt_google_leaderboard");
			btLeaderboard.Interactive = true;
			btLeaderboard.AddNotifListener( TouchNotif.UP, onLeaderboardUp);
			
			btAchievements = Pools.Shape.Create("shared_main_bt_google_achievements");
			btAchievements.Interactive = true;
			btAchievements.AddNotifListener( TouchNotif.UP, onAchievementsUp);
			
			// Left empty here. UpdateMainMenuButton fills it with the button that suits the
			// session state.
			mainBtContainer = Pools.Container.Create();
			
			
			optionsBtContainer = Pools.Container.Create();
			optionsBtContainer.AddChild(btLeaderboard);
			optionsBtContainer.AddChild(btAchievements);
			// Places the achievements button relative to the leaderboard button with top
			// alignment, then moves it down 6 display units.
			fw.unity.utils.UDisplay.juxt( btAchievements, btLeaderboard, DisplayAlign.Top).Y +=  utils.MobiDisplay.Get(6);
			
			
			// Must run after both containers exist. It picks the main button and leaves the main
			// container attached.
			init();
			
			// The bar stays subscribed until Destroy removes this listener.
			MainScene.Scene.UserModel.AddNotifListener("ON_GOOGLE_SESSION_CHANGED", onGoogleSessionChanged);
		} 
		
		private void init(){
			UpdateMainMenuButton();
			CloseOptions();
		}
		
		private void onGoogleSessionChanged( Notif n )
		{
			UpdateMainMenuButton();
		}
		
		public void UpdateMainMenuButton(){
			// Clearing first keeps exactly one button in the main container, even after several
			// session changes.
			mainBtContainer.RemoveChildren();
			if( MainScene.Scene.UserModel.GoogleSessionState == GoogleSessionState.GoogleSessionStateConnected )
			{
				mainBtContainer.AddChild(btServices);
			}
			else
			{
				mainBtContainer.AddChild(btSigning);
			}
		}
		
		public void OpenOptions(){
			RemoveChild(mainBtContainer);
			AddChild(optionsBtContainer);
		}
		
		public void CloseOptions(){
			RemoveChild(optionsBtContainer);
			AddChild(mainBtContainer);
		}
		
		private void onSigningUp(Notif n){
			AnalyticsNotif analyticsNotif = new AnalyticsNotif();
			analyticsNotif.InitSimpleEvent("GoogleBtnConnectMain");
			MainScene.Scene.DispatchNotif(analyticsNotif);
			DispatchNotif(new fw.unity.notif.Notif("NTF_CMD_GOOGLE_OPEN_LEADERBOARD", true));
		}
		
		private void onServiesUp(Notif n){
			AnalyticsNotif analyticsNotif = new AnalyticsNotif();
			analyticsNotif.InitSimpleEvent("GoogleBtnGameController");
			MainScene.Scene.DispatchNotif(analyticsNotif);
			// Does not dispatch a command. It only shows the leaderboard and achievements group in
			// place of the main button.
			OpenOptions();
		}
		
		private void onLeaderboardUp(Notif n){
			AnalyticsNotif analyticsNotif = new AnalyticsNotif();
			analyticsNotif.InitSimpleEvent("GoogleBtnLeaderboard");
			MainScene.Scene.DispatchNotif(analyticsNotif);
			DispatchNotif(new fw.unity.notif.Notif("NTF_CMD_GOOGLE_OPEN_LEADERBOARD", true));
			
			// Returns to the main button once a choice is made, so the options group does not stay
			// open.
			CloseOptions();
		}
		
		private void onAchievementsUp(Notif n){
			AnalyticsNotif analyticsNotif = new AnalyticsNotif();
			analyticsNotif.InitSimpleEvent("GoogleBtnAchievements");
			MainScene.Scene.DispatchNotif(analyticsNotif);
			DispatchNotif(new fw.unity.notif.Notif("NTF_CMD_GOOGLE_OPEN_ACHIEVEMENTS", true));
			
			CloseOptions();
		}
		
		
		override public void Destroy(){
			// Removes the subscription made in the constructor before the base teardown.
			MainScene.Scene.UserModel.RemoveNotifListener("ON_GOOGLE_SESSION_CHANGED", onGoogleSessionChanged);
			base.Destroy();
		}
	}
}
