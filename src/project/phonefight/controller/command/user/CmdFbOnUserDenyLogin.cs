/*
 * Reacts to the user refusing an Fb prompt and picks the analytics events and the error from the
 * session state. While disconnected, the refusal is treated as a refused login; in any other
 * state, as a refused publish permission. Before the tuto phase is complete, a login refusal sends
 * "FbPopupClickNoFirstLaunch" plus "FbPopupClickNo" with From set to FirstLaunch, and dispatches
 * no error. After it, a login refusal sends plain "FbPopupClickNo" and the login error. A publish
 * refusal sends "FbPopupPublishClickNo" and the publish error.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.controller.command.user
{
	/**
	 * Envoi les events analytics et la notif d'erreur pour l'utilisateur pour le cas ou il répond non
	 * à une fenêtre de connexion Fb (connexion ou autorisation de publication)
	 */
	public class CmdFbOnUserDenyLogin : Command
	{
		/*//-------------------------------------
		//	PUBLIC
		//-------------------------------------*/
		
		public CmdFbOnUserDenyLogin() : base()
		{
		}
		
		override public bool Execute(Notif n) {
			base.Execute (n);

			// Every session state other than disconnected falls into the publish branch below.
			if (mUser.SessionState == com.nordevo.project.phonefight.model.user.FbSessionState.FbSessionStateDisconnected)
			{
				if (! MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
				{
					AnalyticsNotif theNotif1 = new AnalyticsNotif();
					theNotif1.InitSimpleEvent("FbPopupClickNoFirstLaunch");
					MainScene.Scene.DispatchNotif(theNotif1);
					
					AnalyticsNotif theNotif2 = new AnalyticsNotif();
					Dictionary<string, string> theEventDictParams = new Dictionary<string, string>();
					theEventDictParams.Add("From", "FirstLaunch");
					theNotif2.InitSimpleEvent("FbPopupClickNo", theEventDictParams);
					MainScene.Scene.DispatchNotif(theNotif2);
				}
				else
				{
					AnalyticsNotif theNotif = new AnalyticsNotif();
					theNotif.InitSimpleEvent("FbPopupClickNo");
					MainScene.Scene.DispatchNotif(theNotif);
				
					mUser.DispatchError("INT_ERR_ID__FB_LOGIN");
				}
			}
			else
			{
				AnalyticsNotif theNotif = new AnalyticsNotif();
				theNotif.InitSimpleEvent("FbPopupPublishClickNo");
				MainScene.Scene.DispatchNotif(theNotif);
				
				mUser.DispatchError("INT_ERR_ID__FB_LOGIN_PUBLISH");
			}
			return true;
		}
		/*//-------------------------------------
		//	PRIVATE
		//-------------------------------------*/
		
		private UserModel mUser
		{
			// Read from the scene on each access, so it always reflects the scene's current user
			// model.
			get {
				return MainScene.Scene.UserModel;
			}
		}
		
	}
}
