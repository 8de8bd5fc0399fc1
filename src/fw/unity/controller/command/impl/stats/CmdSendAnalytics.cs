/*
 * Command that routes an AnalyticsNotif to the AnalyticsManager of the default scene, choosing the
 * manager method by AnalyticsType and passing the notif fields that kind needs. That method's
 * result is returned; other notification kinds or unmatched types return false.
 */
using System;

using com.nordevo.fw;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.model;

using com.nordevo.project.phonefight.conf;

namespace com.nordevo.fw.unity.controller.command.impl.stats
{
/// <summary>
/// CmdSendAnalytics est une Commande appelée par la notification AnalyticsNotif.
/// Elle transmet l'événement à l'AnalyticsManager selon son AnalyticsType.
/// </summary>
	public class CmdSendAnalytics: Command
	{
		public CmdSendAnalytics() {}

		public override bool Execute(Notif n)
		{
			// Non-analytics notifications are rejected before anything is sent.
			if ((n is AnalyticsNotif) == false) return false;
			
			AnalyticsNotif analyticsNotif = n as AnalyticsNotif;
			AnalyticsType type = analyticsNotif.AnalyticsType;
			if (type == AnalyticsType.Event)
			{
				return mAnalytics.ProcessSimpleEvent(analyticsNotif.Tag, analyticsNotif.IncrementPageView, analyticsNotif.Parameters);
			}
			else if (type == AnalyticsType.TimedEventStart)
			{
				// Start and end both pass TagID alongside Tag; only the start takes the page-view
				// flag.
				return mAnalytics.ProcessTimedEventStart(analyticsNotif.Tag, analyticsNotif.IncrementPageView, analyticsNotif.Parameters, analyticsNotif.TagID);
			}
			else if (type == AnalyticsType.TimedEventEnd)
			{
				return mAnalytics.ProcessTimedEventEnd(analyticsNotif.Tag, analyticsNotif.Parameters, analyticsNotif.TagID);
			}
			else if (type == AnalyticsType.ErrorEvent)
			{
				return mAnalytics.ProcessErrorEvent(analyticsNotif.ErrorName, analyticsNotif.ErrorMessage, analyticsNotif.Exception, analyticsNotif.Error);
			}
			else if (type == AnalyticsType.DemographicsEvent)
			{
				return mAnalytics.ProcessDemographicsEvent(
					analyticsNotif.UserID,
					analyticsNotif.Birthday,
					analyticsNotif.Gender,
					analyticsNotif.AppVersion,
					analyticsNotif.GeoLng,
					analyticsNotif.GeoLat
				);
			}
			
			return false;
		}
		
		/// <summary>
		/// Resolved on each access, so the command uses whatever Scene.DefaultScene is at execution
		/// time.
		/// </summary>
		private Scene scene
		{
			get { return Scene.DefaultScene; }
		}
		
		private AnalyticsManager mAnalytics
		{
			get { return scene.AnalyticsManager; }
		}
	}
}
