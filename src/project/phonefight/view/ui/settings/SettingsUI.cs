/*
 * This is the settings screen. InitializeUI builds a header with the version text, a back
 * navigation bar, and a vertical scroller whose single item is a SettingsContainer holding all the
 * modules. Clicks from simple buttons carry a SettingsAction string and map to mail, URL, Facebook
 * or Google commands. Clicks from toggle buttons carry a SettingsType: the button is parked in
 * toggleButtonQueue while a switch request is sent, and it is refreshed once the settings manager
 * reports the change. Holding a press for over five seconds in the header's bottom-right corner
 * dispatches a fill-input command, and Destroy removes the listeners and tears the children down.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.view.ui.smartfooter;
using com.nordevo.project.phonefight.view.ui.topbar;

namespace com.nordevo.project.phonefight.view.ui.settings
{
	public class SettingsUI : MobiMasterUI
	{
		/// <summary>
		/// These string tags are stored in simple buttons' Data and compared by value in
		/// onSettingsModuleSimpleButtonClick.
		/// </summary>
		public class SettingsAction
		{
			public const string GOTO_EMAIL = "GOTO_EMAIL" ;
			public const string GOTO_FAQ = "GOTO_FAQ" ;
			public const string GOTO_HOW_TO_PLAY = "GOTO_HOW_TO_PLAY" ;
			public const string GOTO_FORUM = "GOTO_FORUM" ;
			public const string GOTO_PHONE_CHANGE = "GOTO_PHONE_CHANGE" ;
			public const string FACEBOOK_LIKE = "FACEBOOK_LIKE" ;
			public const string FACEBOOK_LOGIN = "FACEBOOK_LOGIN" ;
			public const string GOOGLE_LOGIN = "GOOGLE_LOGIN" ;
		}

		private Shape bg ;
		private Shape header ;
		private NavigationBar back ;
		private MobiTextField versionTxt ;

		private ScrollerV scroller ;
		private SettingsContainer settings ;

		/// <summary>
		/// Toggle buttons waiting for the settings manager to confirm a switch, keyed by setting,
		/// so each setting has at most one pending request.
		/// </summary>
		private Dictionary<SettingsType, SettingsModuleToggleButton> toggleButtonQueue ;

		/// <summary>
		/// Time of a press that began in the header corner; DateTime.MaxValue means no press is
		/// being tracked.
		/// </summary>
		private DateTime headerTouchDownDateTime ;

		public SettingsUI () : base()
		{
			Name = "SettingsUI" ;
		}

		/// <summary>
		/// Looked up from the scene on every access rather than stored.
		/// </summary>
		private SettingsManager settingsManager {
			get {
				return MainScene.Scene.SettingsManager ;
			}
		}

		public override void InitializeUI ()
		{
			header = Pools.Shape.Create("settings_header_bg") ;
			// Places the header from the scene height less the top bar and header heights; e.g.
			// 1136 - 100 - 80 = 956.
			header.Y = MainScene.HEIGHT - TopBarUI.HEIGHT - header.Height ;
			AddChild(header) ;
			header.Interactive = true ;
			header.AddNotifListener(TouchNotif.DOWN, onHeaderDown) ;
			// Starts with no press tracked, so an UP that arrives before any qualifying DOWN is
			// ignored.
			headerTouchDownDateTime = DateTime.MaxValue ;

			back = new NavigationBar(false, "main") ;
			AddChild(back) ;
			back.ApplyDefaultPos() ;

			versionTxt = new MobiTextField("font_tekton_25_white") ;
			versionTxt.Text = MainScene.Scene.BundleVersionManager.FullCurrentBundleVersionString ;
			versionTxt.Y = header.Y + MobiDisplay.Get(6) ;
			versionTxt.X = MainScene.WIDTH - versionTxt.Width - MobiDisplay.Get(6) ;
			AddChild(versionTxt) ;


			settings = new SettingsContainer() ;
			// The Google module is added only when the config enables it, and it is added before
			// every other module.
			if(MainScene.Scene.Config.IsGooglePlusActivated)
			{
				settings.AddModule(new SettingsModuleGoogle()) ;
			}
			settings.AddModule(new SettingsModuleFacebook()) ;
			settings.AddModule(new SettingsModuleTheGame()) ;
			settings.AddModule(new SettingsModuleAudio()) ;
			settings.AddModule(new SettingsModuleNotifications()) ;
			settings.AddModule(new SettingsModuleCommunity()) ;
			settings.AddModule(new SettingsModuleContact()) ;
			settings.AddNotifListener("SettingsModuleSimpleButton_CLICK", onSettingsModuleSimpleButtonClick) ;
			settings.AddNotifListener("SettingsModuleToggleButton_CLICK", onSettingsModuleToggleButtonClick) ;

			// Must exist before any toggle click, since the toggle click handler reads it.
			toggleButtonQueue = new Dictionary<SettingsType, SettingsModuleToggleButton>() ;

			ArrayList al = new ArrayList() ;
			al.Add(settings) ;
			// The viewport height is what remains after the top bar, footer and header. The
			// content length is the container's height at this moment, so every module must be
			// added before this line.
			scroller = new ScrollerV(new UnityEngine.Vector2(MainScene.WIDTH, MainScene.HEIGHT - TopBarUI.HEIGHT - SmartFooterUI.HEIGHT - header.Height),
									Convert.ToInt32(settings.Height), MobiDisplay.Get(0), typeof(SettingsModuleScrollerItem)) ;
			scroller.Y = header.Y ;
			// The only data entry is the container itself, and SettingsModuleScrollerItem adds it
			// as its child.
			scroller.Data = al ;
			AddChild(scroller, 0) ;

			bg = Pools.Shape.Create () ;
			bg.InitWithColor (MainScene.WIDTH, MainScene.HEIGHT, Color.white) ;
			// Inserted at index 0 after the scroller, so the background ends up ahead of the
			// scroller in child order.
			AddChild (bg, 0) ;
		}

		private void onHeaderDown(Notif n)
		{
			DebugFW.ERROR("DOWN") ;

			// Removes any UP listener left from an earlier press, so at most one is ever attached.
			header.RemoveNotifListener(TouchNotif.UP, onHeaderUp) ;

			if(!(n is TouchNotif)) return ;
			TouchNotif touchNotif = n as TouchNotif ;
			float x = touchNotif.ScreenX ;
			float y = touchNotif.ScreenY ;
			// The hot zone is the last scaled 80 units of the header on each axis; e.g. a header
			// 640 wide means x must exceed 560.
			float screenOriginX = header.Width - MobiDisplay.Get(80) ;
			float screenOriginY = header.GetRealScaledY(MainScene.Scene) + header.Height - MobiDisplay.Get(80) ;

			DebugFW.ERROR(x + ":" + screenOriginX + " / " + y + ":" + screenOriginY) ;

			// Only a press inside that corner records its time and attaches the UP listener.
			if(x > screenOriginX && y > screenOriginY)
			{
				headerTouchDownDateTime = DateTime.UtcNow ;
				header.AddNotifListener(TouchNotif.UP, onHeaderUp) ;
			}
		}

		private void onHeaderUp(Notif n)
		{
			DebugFW.ERROR("UP") ;

			header.RemoveNotifListener(TouchNotif.UP, onHeaderUp) ;

			// An UP with no tracked press does nothing.
			if(headerTouchDownDateTime == DateTime.MaxValue) return ;

			DateTime headerTouchUpDateTime = DateTime.UtcNow ;
			// E.g. a press at 10.0 s released at 15.5 s gives 5.5 and dispatches; exactly 5.0 does
			// not.
			if((headerTouchUpDateTime - headerTouchDownDateTime).TotalSeconds > 5.0)
			{
				DispatchNotif(new FillInputFieldNotif("NTF_CMD_FILL_INPUT_MIL_CMD", true)) ;
			}

			// Clears the tracked press so the next one starts fresh.
			headerTouchDownDateTime = DateTime.MaxValue ;
		}

		#region settings action

		private void onSettingsModuleSimpleButtonClick(Notif n)
		{
			if(!(n.Target is SettingsModuleSimpleButton)) return ;
			SettingsModuleSimpleButton settingsButton = n.Target as SettingsModuleSimpleButton ;

			// Does nothing while the scroller reports that item touches are unavailable, or when
			// Data is not a string.
			if(scroller.TouchItemAvailable && settingsButton.Data is string)
			{
				string settingsOption = settingsButton.Data as string ;
				// Each action is tested in turn; the constants are distinct, so at most one branch
				// runs.
				if(settingsOption == SettingsAction.GOTO_EMAIL)
				{
					MainScene.Scene.DispatchNotif(new StringNotif("NTF_CMD_MAILTO_MIL", true,
					                                              MobiString.GetString("txt_shared_wording", "MAIL_FEEDBACK_SUBJECT"))) ;
				}

				if(settingsOption == SettingsAction.GOTO_FORUM)
				{
					MainScene.Scene.DispatchNotif(new StringNotif("navToUrl", true,
					                                              MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_forum"))) ;
				}

				if(settingsOption == SettingsAction.GOTO_PHONE_CHANGE)
				{
					// Sends the same mail command as GOTO_EMAIL, with only a different subject
					// wording.
					MainScene.Scene.DispatchNotif(new StringNotif("NTF_CMD_MAILTO_MIL", true,
					                                              MobiString.GetString("txt_shared_wording", "MAIL_PHONE_CHANGE_SUBJECT"))) ;
				}

				if(settingsOption == SettingsAction.GOTO_HOW_TO_PLAY)
				{
					MainScene.Scene.DispatchNotif(new StringNotif("navToUrl", true,
					                                              MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_how_to_play"))) ;
				}

				if(settingsOption == SettingsAction.GOTO_FAQ)
				{
					MainScene.Scene.DispatchNotif(new StringNotif("navToUrl", true,
					                                              MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_faq"))) ;
				}

				if(settingsOption == SettingsAction.FACEBOOK_LIKE)
				{
					MainScene.Scene.UserModel.LikeFbPage() ;
				}

				if(settingsOption == SettingsAction.FACEBOOK_LOGIN)
				{
					// A connected session logs out; any other session state logs in.
					if(MainScene.Scene.UserModel.SessionState == FbSessionState.FbSessionStateConnected)
					{
						MainScene.Scene.UserModel.FbLogout() ;
					}
					else
					{
						MainScene.Scene.UserModel.FbLogin() ;
					}
				}
				
				if (settingsOption == SettingsAction.GOOGLE_LOGIN)
				{
					// Dispatched on this UI itself, while the other actions dispatch on the scene.
					DispatchNotif(new Notif("NTF_CMD_GOOGLE_LOGIN_LOGOUT", true));
				}
			}
		}

		private void onSettingsModuleToggleButtonClick(Notif n)
		{
			if(!(n.Target is SettingsModuleToggleButton)) return ;
			SettingsModuleToggleButton settingsButton = n.Target as SettingsModuleToggleButton ;

			// Does nothing while item touches are unavailable, or when Data is not a SettingsType.
			if(scroller.TouchItemAvailable && settingsButton.Data is SettingsType)
			{
				SettingsType settingsValue = (SettingsType) settingsButton.Data ;

				// A second click on a setting whose request is still pending is ignored.
				if(!toggleButtonQueue.ContainsKey(settingsValue))
				{
					toggleButtonQueue.Add(settingsValue, settingsButton) ;
					// The listener is registered before the request is sent, so a change reported
					// while the request is being dispatched is still caught.
					settingsManager.AddNotifListener("ON_SETTINGS_ONE_CHANGED", onSettingsOneChanged) ;

					MainScene.Scene.DispatchNotif(new SettingsNotif("NTF_CMD_TRY_SWITCH_SETTING", settingsValue)) ;
				}
			}
		}

		private void onSettingsOneChanged(Notif n)
		{
			if(!(n is SettingsNotif)) return ;
			SettingsNotif ntf = n as SettingsNotif ;
			// Changes for settings with no pending toggle are ignored. A matching toggle is
			// refreshed from the manager's current value and then removed, which allows a new
			// click on that setting.
			if(toggleButtonQueue.ContainsKey(ntf.SettingsType))
			{
				SettingsModuleToggleButton settingsToggle = toggleButtonQueue[ntf.SettingsType] ;
				settingsToggle.Update(settingsManager.GetSettingsValue(ntf.SettingsType)) ;
				toggleButtonQueue.Remove(ntf.SettingsType) ;
			}
		}

		#endregion

		#region help

		private string getSmartUrl(string url)
		{
			return MobiString.RuntimeString(url);
		}

		#endregion

		public override void Destroy ()
		{
			// Removes the settings-change listener, whether or not any toggle request ever added
			// it.
			settingsManager.RemoveNotifListener("ON_SETTINGS_ONE_CHANGED", onSettingsOneChanged) ;

			settings.RemoveNotifListener("SettingsModuleSimpleButton_CLICK", onSettingsModuleSimpleButtonClick) ;
			header.RemoveNotifListener(TouchNotif.UP, onHeaderUp) ;
			header.RemoveNotifListener(TouchNotif.DOWN, onHeaderDown) ;

			bg.Destroy() ;
			header.Destroy() ;
			back.Destroy() ;
			scroller.Destroy() ;
			settings.Destroy() ;
			base.Destroy();
		}
	}
}
