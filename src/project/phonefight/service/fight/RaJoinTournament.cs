/*
 * Joins a tournament and reuses the tournament-data reply handling from RaGetTournamentData, so
 * the server's answer refreshes the tournament lists. The request repeats the last displayed
 * fights and adds the join type, plus the detail that type needs, for the tournament FightsManager
 * is joining.
 */
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.service.db;

namespace com.nordevo.project.phonefight.service.fight
{
	public class RaJoinTournament : RaGetTournamentData
	{
		#region Requesting Values
		
		public override Hashtable GetParams ()
		{
			Hashtable rValues = getBasicParams ();
			
			Dictionary<string, List<string>> lastDisp = fightsManager.ForRemoteCall_GetLastTournamentDisplayedFights ();
			Hashtable jsLastDisp = new Hashtable ();
			foreach (KeyValuePair<string, List<string>> aPair in lastDisp) {
				jsLastDisp.Add (aPair.Key, new ArrayList (aPair.Value.ToArray ()));
			}
			rValues.Add ("lastDisplayedFights", jsLastDisp);
			
			// Defaults are sent when the type does not use them: an empty join code and -1
			// fighters. The switch overwrites the one value its type needs.
			rValues.Add ("joinCode", string.Empty);
			rValues.Add ("numFighters", -1);
			Tournament tournament = fightsManager.ForRemoteCall_GetJoiningTournament ();
			FightsManager.TournamentType tournamentType = fightsManager.GetTournamentType (tournament);
			switch (tournamentType) {
			case FightsManager.TournamentType.Joined:
				rValues.Add ("joinType", "joined");
				rValues ["joinCode"] = tournament.JoinCode;
				break;
			case FightsManager.TournamentType.Created:
				rValues.Add ("joinType", "created");
				rValues ["numFighters"] = tournament.NumFightersTotal;
				break;
			// Any other tournament type is sent as daily with both defaults.
			default:
				rValues.Add ("joinType", "daily");
				break;
			}
			
			return rValues;
		}
		
		#endregion
		
		public override string Name {
			get {
				return null;
			}
		}
	}
}
