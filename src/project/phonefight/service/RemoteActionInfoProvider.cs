/*
 * Supplies the remote-action framework with per-action settings keyed by the names in
 * RemoteActionsList: a cost, a timeout, a stacking method and the fully qualified class name of
 * the action type. Each method is a switch over the same constants and falls back to the base
 * provider for any name it does not list, for example getSkinDatabase, which appears in none of
 * them. Because the constants are case labels, two of them with the same string value would fail
 * to compile.
 */
using com.nordevo.fw.unity.service;
using UnityEngine;

namespace com.nordevo.project.phonefight.service
{
	public class  RemoteActionInfoProvider :BasicRemoteActionInformationsProvider
	{
        /// <summary>
        /// Namespace of the action classes; GetFullQualifiedClassName appends a sub-namespace and
        /// class name to it.
        /// </summary>
        private string sClassNamesPrefix = "com.nordevo.project.phonefight.service.";
		
		public RemoteActionInfoProvider ()
		{
		}

		#region implemented abstract members of RemoteActionInformationsProvider
		
		/// <summary>
		/// Costs range from 0.5 for light calls up to 2 for fetching distant mobi details; updating
		/// the mobi state costs 1.3 and fetching classified mobi ids costs 1.2.
		/// </summary>
		public override float GetActionCost (string actionName)
		{
			switch (actionName) {
            
			case RemoteActionsList.RAGetAssetsPackVersion:
					return 0.5f;
					
			case RemoteActionsList.RAGetDbVersion:
					return 1;

			case RemoteActionsList.RAGetClassifiedMobisIDs:
					return 1.2f;
										
			case RemoteActionsList.RAGetDistantMobisDetails:
					return 2;
					
			case RemoteActionsList.RALaunchFight:
					return 1;
			case RemoteActionsList.RACreateAccount:
					return 0.5f;
			case RemoteActionsList.RACheckAppUpdate:
					return 0.5f;
			case RemoteActionsList.RAIsOnTime:
					return 0.5f;
			case RemoteActionsList.RASendToMobi:
					return 0.5f;
            case RemoteActionsList.RAGeneric:
                    return 0.5f;
				
			case RemoteActionsList.RASendCreatedTournamentToMobisFriends:
					return 0.5f;
            case RemoteActionsList.RaUpdateMobiState:
					return 1.3f;
            case RemoteActionsList.RaUpdateMobiDto:
					return 0.5f;
            case RemoteActionsList.RaUpdateUser:
					return 0.5f;
                    
			case RemoteActionsList.RaGetDbs:
					return 1f;
			case RemoteActionsList.RaGetDistantVersions:
					return 0.5f;

            case RemoteActionsList.RaGetSmartData:
                    return 0.5f;
                    
			default:
					return base.GetActionCost (actionName);
			}
		}
		
		/// <summary>
		/// Only four actions get their own timeout: 60 for classified mobi ids, distant mobi
		/// details and the database fetch, and 30 for the assets pack version; every other name
		/// uses the base value.
		/// </summary>
		public override float GetActionTimeOut (string actionName)
		{
			switch (actionName) {
			case RemoteActionsList.RAGetClassifiedMobisIDs:
					return 60;
					
			case RemoteActionsList.RAGetDistantMobisDetails:
					return 60;

            case RemoteActionsList.RaGetDbs:
					return 60;
					
			case RemoteActionsList.RAGetAssetsPackVersion:
					return 30;
					
			default:
					return base.GetActionTimeOut (actionName);
			}
		}
		
		/// <summary>
		/// Each listed name maps to Exclu or Normal; for example getDbs, updateUser and
		/// getSmartData are Exclu, while launchFight, generic and getVersions are Normal.
		/// </summary>
		public override RemoteActionStackingMethod GetActionStackingMethod (string actionName)
		{
			switch (actionName) {
			case RemoteActionsList.RAGetAssetsPackVersion:
					return RemoteActionStackingMethod.Exclu;
					
			case RemoteActionsList.RAGetDbVersion:
					return RemoteActionStackingMethod.Normal;

			case RemoteActionsList.RAGetClassifiedMobisIDs:
					return RemoteActionStackingMethod.Exclu;
					
			case RemoteActionsList.RAGetDistantMobisDetails:
					return RemoteActionStackingMethod.Exclu;

			case RemoteActionsList.RALaunchFight:
					return RemoteActionStackingMethod.Normal;

			case RemoteActionsList.RACreateAccount:
					return RemoteActionStackingMethod.Exclu;
					
			case RemoteActionsList.RACheckAppUpdate:
					return RemoteActionStackingMethod.Exclu;
					
			case RemoteActionsList.RAIsOnTime:
					return RemoteActionStackingMethod.Normal;

			case RemoteActionsList.RASendToMobi:
					return RemoteActionStackingMethod.Normal;
			
            case RemoteActionsList.RAGeneric:
                    return RemoteActionStackingMethod.Normal;
				
			case RemoteActionsList.RASendCreatedTournamentToMobisFriends:
					return RemoteActionStackingMethod.Normal;
            case RemoteActionsList.RaUpdateMobiState:
					return RemoteActionStackingMethod.Exclu;
            case RemoteActionsList.RaUpdateMobiDto:
					return RemoteActionStackingMethod.Exclu;
            case RemoteActionsList.RaUpdateUser:
					return RemoteActionStackingMethod.Exclu;

		    case RemoteActionsList.RaGetDbs:
					return RemoteActionStackingMethod.Exclu;
			case RemoteActionsList.RaGetDistantVersions:
					return RemoteActionStackingMethod.Normal;
            case RemoteActionsList.RaGetSmartData:
                    return RemoteActionStackingMethod.Exclu;

			default:
					return base.GetActionStackingMethod (actionName);
			}
		}
		
		/// <summary>
		/// Builds the type name from the prefix plus an optional sub-namespace. For example, getDbs
		/// gives com.nordevo.project.phonefight.service.db.RaGetDbs and getDatabaseVersion gives
		/// com.nordevo.project.phonefight.service.RaGetDbVersion. Moving or renaming an action
		/// class means changing its case here, so that the returned name matches its namespace and
		/// class.
		/// </summary>
		public override string GetFullQualifiedClassName (string actionName)
		{
			switch (actionName) {
			case RemoteActionsList.RAGetAssetsPackVersion:
					return sClassNamesPrefix+"db.RaGetAssetsPackVersion";
					
			case RemoteActionsList.RAGetDbVersion:
					return sClassNamesPrefix+"RaGetDbVersion";

			case RemoteActionsList.RAGetClassifiedMobisIDs:
					return sClassNamesPrefix+"fight.RaGetClassifiedMobisIDs";
					
			case RemoteActionsList.RAGetDistantMobisDetails:
					return sClassNamesPrefix+"RaGetDistantMobisDetails";

			case RemoteActionsList.RALaunchFight:
					return sClassNamesPrefix+"fight.RaLaunchFight";
			
			case RemoteActionsList.RACreateAccount:
					return sClassNamesPrefix+"db.RaCreateAccount";

			case RemoteActionsList.RACheckAppUpdate:
					return sClassNamesPrefix+"app.RaCheckAppUpdate";
					
			case RemoteActionsList.RAIsOnTime:
					return sClassNamesPrefix+"purchase.RaIsOnTime";
					
			case RemoteActionsList.RASendToMobi:
					return sClassNamesPrefix+"social.RaSendToMobi";

			// The class name here is RaSendCreatedTournamentToMobiFriends, with singular Mobi,
			// unlike the plural in the constant's name.
			case RemoteActionsList.RASendCreatedTournamentToMobisFriends:
					return sClassNamesPrefix+"social.RaSendCreatedTournamentToMobiFriends";

			case RemoteActionsList.RAGeneric:
                    return sClassNamesPrefix + "RaGeneric";
                
            case RemoteActionsList.RaUpdateMobiState:
                    return sClassNamesPrefix + "db.RaUpdateMobiState";
            case RemoteActionsList.RaUpdateMobiDto:
                    return sClassNamesPrefix + "db.RaUpdateMobiDto";
            case RemoteActionsList.RaUpdateUser:
                    return sClassNamesPrefix + "db.RaUpdateUser";
                    
			case RemoteActionsList.RaGetDbs:
					return sClassNamesPrefix+"db.RaGetDbs";

			case RemoteActionsList.RaGetDistantVersions:
					return sClassNamesPrefix+"db.RaGetDistantVersions";
            case RemoteActionsList.RaGetSmartData:
                    return sClassNamesPrefix + "db.RaGetSmartData";
                    
			default:
					return base.GetFullQualifiedClassName (actionName);
			}
		}
		#endregion
	}
}
