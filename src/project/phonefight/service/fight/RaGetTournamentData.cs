/*
 * Fetches the player's tournament lists and sends which fights of each tournament were last
 * displayed. The reply holds a compressed JSON string, which is uncompressed and decoded, then
 * split into an error list and daily, joined and created tournament lists for FightsManager. Every
 * tournament that is examined also feeds its next opponent's mobi details to MobiManager. The
 * protected accessors and the handlers are shared with RaJoinTournament, which changes only the
 * request.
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
	public class RaGetTournamentData : RaBasic
	{
		protected MainScene mainScene { get { return scene as MainScene; } }
		protected MobiManager mobiManager { get { return mainScene.MobiManager; } }
		protected DbManager dbManager { get { return mainScene.DbManager; } }
		protected FightsManager fightsManager { get { return mainScene.FightsManager; } }
		
		#region Requesting Values
		
		public override Hashtable GetParams ()
		{
			Hashtable rValues = getBasicParams ();
			
			// Each key's list of fight ids becomes an ArrayList inside a Hashtable under
			// lastDisplayedFights.
			Dictionary<string, List<string>> lastDisp = fightsManager.ForRemoteCall_GetLastTournamentDisplayedFights ();
			Hashtable jsLastDisp = new Hashtable ();
			foreach (KeyValuePair<string, List<string>> aPair in lastDisp) {
				jsLastDisp.Add (aPair.Key, new ArrayList (aPair.Value.ToArray ()));
			}
			rValues.Add ("lastDisplayedFights", jsLastDisp);
			return rValues;
		}
		
		#endregion
		
		#region Server Response Handlers
		
		public override void OnError (Error error)
		{
			
			
			base.OnError (error);
			fightsManager.SetTournamentDataError (error);
		}
		
		public override void OnResult (object result)
		{
			Hashtable ht = (Hashtable)result;
			// tournamentData is a compressed string, not a nested object, so it must be
			// uncompressed before decoding.
			string jsonString = (string)(ht ["tournamentData"]);
			
			Hashtable js = mainScene.JsonParser.DecodeToHashtable (StringUtils.Uncompress (jsonString));
			List<Error> errorsList = new List<Error> ();
			ArrayList jsErrors = (ArrayList)js ["errors"];
			if (jsErrors != null) {
				int num = jsErrors.Count;
				for (int i = 0; i < num; i ++) {
					Hashtable jsOneError = (Hashtable)jsErrors [i];
					// errorId arrives as a double and is converted to int. Each entry becomes an
					// Error passed on with the results.
					Error oneError = new Error (System.Convert.ToInt32 ((double)jsOneError ["errorId"]), (string)jsOneError ["errorMessage"]);
					errorsList.Add (oneError);
				}
			}
			
			List<Tournament> dailies = new List<Tournament> ();
			List<Tournament> joined = new List<Tournament> ();
			List<Tournament> created = new List<Tournament> ();
			
			ArrayList potential = (ArrayList)js ["potential"];
			Hashtable jsOneTournament;
			if (potential != null) {
				int num = potential.Count;
				
				for (int i = 0; i < num; i ++) {
					jsOneTournament = (Hashtable)potential [i];
					// Tournaments are sorted by joinType. An unknown type is left out of the
					// lists, but its opponent is still cached below.
					if ((string)jsOneTournament ["joinType"] == "daily") {
						dailies.Add (FightJsonParser.ParseTournament (jsOneTournament));
					} else if ((string)jsOneTournament ["joinType"] == "joined") {
						joined.Add (FightJsonParser.ParseTournament (jsOneTournament));
					} else if ((string)jsOneTournament ["joinType"] == "created") {
						created.Add (FightJsonParser.ParseTournament (jsOneTournament));
					}
					
					//On regarde s'il y a un mobi adversaire du prochain combat là dedans
					checkDistantMobiWithTournament (jsOneTournament);
				}
			}
			
			Tournament t;
			// A registered tournament of a type replaces that whole list with itself alone.
			// Example: three potential dailies plus a registered daily leave dailies holding only
			// the registered one.
			if (js ["registered"] != null) {
				Hashtable JSList = (Hashtable)js ["registered"];
				if (JSList ["daily"] != null) {
					t = FightJsonParser.ParseTournament ((Hashtable)JSList ["daily"]);
					dailies = new List<Tournament> ();
					dailies.Add (t);
					
					//On regarde s'il y a un mobi adversaire du prochain combat là dedans
					checkDistantMobiWithTournament ((Hashtable)JSList ["daily"]);
				}
				if (JSList ["created"] != null) {
					t = FightJsonParser.ParseTournament ((Hashtable)JSList ["created"]);
					created = new List<Tournament> ();
					created.Add (t);
					
					//On regarde s'il y a un mobi adversaire du prochain combat là dedans
					checkDistantMobiWithTournament ((Hashtable)JSList ["created"]);
				}
				if (JSList ["joined"] != null) {
					t = FightJsonParser.ParseTournament ((Hashtable)JSList ["joined"]);
					joined = new List<Tournament> ();
					joined.Add (t);
					
					//On regarde s'il y a un mobi adversaire du prochain combat là dedans
					checkDistantMobiWithTournament ((Hashtable)JSList ["joined"]);
				}
			}
			
			// A list with no matching tournament stays empty rather than null.
			fightsManager.SetTournamentDataResult (dailies, joined, created, errorsList);
		}
		
		#region Private
		
		/// <summary>
		/// Feeds up to two opponents to MobiManager: a light description from nextFightOpponent,
		/// and a full one parsed from the embedded fight's opponent. Each is merged with the cached
		/// data for its mid.
		/// </summary>
		private void checkDistantMobiWithTournament (Hashtable jsTournament)
		{
			string mid = null;
			string thumb = null;
			string fbid = null;
			DistantMobiDescription dmd = null;
			// Once nextFightOpponent exists, a light description is added even if its mid, thumb
			// or fbid is missing.
			if ((jsTournament ["nextFightOpponent"] != null)) {
				if (((Hashtable)jsTournament ["nextFightOpponent"]) ["mid"] != null) {
					mid = (string)((Hashtable)jsTournament ["nextFightOpponent"]) ["mid"];
					dmd = mobiManager.GetCacheDataLightOrFull (mid);
				}
				if (((Hashtable)jsTournament ["nextFightOpponent"]) ["thumb"] != null) {
					thumb = (string)((Hashtable)jsTournament ["nextFightOpponent"]) ["thumb"];
				}
				if (((Hashtable)jsTournament ["nextFightOpponent"]) ["fbid"] != null) {
					fbid = (string)((Hashtable)jsTournament ["nextFightOpponent"]) ["fbid"];
				}
				mobiManager.AddDistantMobiDetailsResult (MobiJsonParser.ParseMobiLight (mid, thumb, fbid, dmd), false);
			}
			
			// Resets before the second lookup so a mid from nextFightOpponent cannot stand in for
			// a missing fight opponent; fbid is not needed here.
			mid = null;
			thumb = null;
			dmd = null;
			Hashtable jsOpponent = null;
			if ((jsTournament ["fight"] != null) && (((Hashtable)jsTournament ["fight"]) ["opponent"] != null)) {
				jsOpponent = (Hashtable)((Hashtable)jsTournament ["fight"]) ["opponent"];
				if (jsOpponent ["mid"] != null) {
					mid = (string)jsOpponent ["mid"];
				}
			}
			
			// The full parse runs only when the fight opponent carries a mid.
			if (mid != null) {
				dmd = MobiJsonParser.ParseMobi (jsOpponent, mobiManager.GetCacheDataLightOrFull (mid));
				mobiManager.AddDistantMobiDetailsResult (dmd, false);
			}
		}
		
		#endregion
		
		#endregion
	}
}
