/*
 * Turns an AnalyticsTryLaunchFightNotif into two analytics events. The first is "FightTryLaunch"
 * suffixed with the origin and has no parameters. The second is plain "FightTryLaunch" with the
 * origin as a "From" parameter, so the origin can be read from either the event name or a
 * parameter.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.controller.command.stats
{
	public class CmdSendAnalyticsTryLaunchFight : Command
	{
		/*//-------------------------------------
		//	PUBLIC
		//-------------------------------------*/
		
		public CmdSendAnalyticsTryLaunchFight()
		{
		}
		
		override public bool Execute(Notif n) {
			if (n is AnalyticsTryLaunchFightNotif == false) {
				return false;
			}

			base.Execute (n);

			string fromWhere = ((AnalyticsTryLaunchFightNotif)n).FromWhere;

			AnalyticsNotif someNotif = new AnalyticsNotif();
			// For example, FromWhere "Home" gives the event name "FightTryLaunchHome".
			someNotif.InitSimpleEvent("FightTryLaunch" + fromWhere);
			MainScene.Scene.DispatchNotif(someNotif);

			Dictionary<string, string> eventDictParams = new Dictionary<string, string>();
			eventDictParams.Add("From", fromWhere);
			
			someNotif = new AnalyticsNotif();
			someNotif.InitSimpleEvent("FightTryLaunch", eventDictParams);
			MainScene.Scene.DispatchNotif(someNotif);
		    return true;
		}
	}
}
