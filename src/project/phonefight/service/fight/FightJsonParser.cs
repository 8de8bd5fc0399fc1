/*
 * Turns decoded server JSON (Hashtables, ArrayLists and doubles) into Fight and Tournament
 * objects. ParseFight walks the round list, tags each round from the local player's point of view
 * and sums only that player's gains and losses. ParseTournament maps its state string, copies
 * whichever optional fields are present and calls ParseFight for an embedded fight. Numbers arrive
 * as doubles and are converted with Convert.ToInt32, which rounds to the nearest integer. Keys
 * that are read without a null check are required, and the cast or index throws when one is
 * absent.
 */
using System.Collections;
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.service.fight
{
	public class FightJsonParser
	{
		static Dictionary<string, int> evolutionBonusIndexes;
		
		#region Fight
		
		/// <summary>
		/// Required keys are opponent.mid, id, won, life, lifeOpponent, equipment,
		/// equipmentOpponent and fight. Each round also needs lifeAdds and effects, both with A and
		/// D entries. The anim, item, pushes and gain blocks are optional.
		/// </summary>
		public static Fight ParseFight (Hashtable jsFight)
		{
			string opponentID = (string)((Hashtable)jsFight ["opponent"]) ["mid"];
			
			Fight fight = new Fight ();
			fight.FightID = (string)jsFight ["id"];
			fight.IsWon = (bool)jsFight ["won"];
			fight.LifePointsMeAtStart = System.Convert.ToInt32 ((double)jsFight ["life"]);
			fight.LifePointsOpponentAtStart = System.Convert.ToInt32 ((double)jsFight ["lifeOpponent"]);
			fight.EquipmentMeAtStart = new List<string> ();
			int num = ((ArrayList)jsFight ["equipment"]).Count;
			for (int i = 0; i < num; i ++) {
				fight.EquipmentMeAtStart.Add ((string)((ArrayList)jsFight ["equipment"]) [i]);
			}
			fight.EquipmentOpponentAtStart = new List<string> ();
			num = ((ArrayList)jsFight ["equipmentOpponent"]).Count;
			for (int i = 0; i < num; i ++) {
				fight.EquipmentOpponentAtStart.Add ((string)((ArrayList)jsFight ["equipmentOpponent"]) [i]);
			}
			fight.OpponentMID = opponentID;
			
			int fightNumRounds = ((ArrayList)jsFight ["fight"]).Count;
			List<GainLoss> cumulatedGainLosses = new List<GainLoss> ();
			for (int i = 0; i < fightNumRounds; i ++) {
				Hashtable jsOneRound = (Hashtable)((ArrayList)jsFight ["fight"]) [i];
				
				string firstMobiIdAttacking = (string)jsOneRound ["A"];
				string roundType = (string)jsOneRound ["type"];
				ArrayList jsGainLossesList;
				
				// The defender is whichever side did not attack. When the attacker id equals the
				// opponent's, the local mobi id (or its default) defends. For any other attacker
				// id, the opponent defends.
				string secondMobiIdAttacked = firstMobiIdAttacking == opponentID ? MainScene.Scene.MobiManager.Dto.MobiIdOrDefaultIfNull : opponentID;
				
				// The flag is true whenever the attacker is not the opponent, so an unexpected
				// attacker id still counts as the local player.
				FightRound fightRound = new FightRound (firstMobiIdAttacking != opponentID);
				
				if (jsOneRound ["anim"] != null) {
					if (((Hashtable)jsOneRound ["anim"]) ["A"] != null) {
						fightRound.AttackerAnimID = (string)((Hashtable)jsOneRound ["anim"]) ["A"];
					}
					if (((Hashtable)jsOneRound ["anim"]) ["D"] != null) {
						fightRound.DefenderAnimID = (string)((Hashtable)jsOneRound ["anim"]) ["D"];
					}
				}
				
				if (jsOneRound ["item"] != null) {
					if (((Hashtable)jsOneRound ["item"]) ["A"] != null) {
						fightRound.AttackerItemID = (string)((Hashtable)jsOneRound ["item"]) ["A"];
					}
					if (((Hashtable)jsOneRound ["item"]) ["D"] != null) {
						fightRound.DefenderItemID = (string)((Hashtable)jsOneRound ["item"]) ["D"];
					}
				}
				
				fightRound.AttackerLifeAdd = System.Convert.ToInt32 ((double)((Hashtable)jsOneRound ["lifeAdds"]) ["A"]);
				fightRound.DefenderLifeAdd = System.Convert.ToInt32 ((double)((Hashtable)jsOneRound ["lifeAdds"]) ["D"]);
				
				// Only "effect" gives an effect round; any other value, including a missing type,
				// becomes an attack.
				switch (roundType) {
				case "effect":
					fightRound.RoundType = FightRound.Type.EFFECT;
					break;
				default:
					fightRound.RoundType = FightRound.Type.ATTACK;
					break;
				}
				
				jsGainLossesList = (ArrayList)((Hashtable)jsOneRound ["effects"]) ["A"];
				List<GainLoss> attackerGainLosses = new List<GainLoss> ();
				num = jsGainLossesList.Count;
				for (int j = 0; j < num; j ++) {
					attackerGainLosses.Add (parseGainLoss ((Hashtable)jsGainLossesList [j]));
				}
				fightRound.AttackerGainLoss = attackerGainLosses;
				
				jsGainLossesList = (ArrayList)((Hashtable)jsOneRound ["effects"]) ["D"];
				List<GainLoss> defenderGainLosses = new List<GainLoss> ();
				num = jsGainLossesList.Count;
				for (int j = 0; j < num; j ++) {
					defenderGainLosses.Add (parseGainLoss ((Hashtable)jsGainLossesList [j]));
				}
				fightRound.DefenderGainLoss = defenderGainLosses;
				
				// Only the local player's side is summed: the attacker list when it attacked and
				// the defender list otherwise. Example: attacking in round one and defending in
				// round two adds round one's A effects and round two's D effects.
				if (fightRound.IAmAttacker) {
					cumulatedGainLosses.AddRange (fightRound.AttackerGainLoss);
				} else {
					cumulatedGainLosses.AddRange (fightRound.DefenderGainLoss);
				}
				
				fightRound.AttackerID = firstMobiIdAttacking;
				fightRound.DefenderID = secondMobiIdAttacked;
				fight.AddRound (fightRound);
			}
			
			// Null entries in the push list are skipped. The label is read separately, so either
			// one can appear alone.
			if (jsFight ["pushes"] != null && ((Hashtable)jsFight ["pushes"]) ["items"] != null) {
				ArrayList jsPushes = (ArrayList)((Hashtable)jsFight ["pushes"]) ["items"];
				int numPush = jsPushes.Count;
				for (int i = 0; i < numPush; i ++) {
					if (jsPushes [i] != null) {
						fight.AddPush ((string)jsPushes [i]);
					}
				}
			}
			
			if (jsFight ["pushes"] != null && ((Hashtable)jsFight ["pushes"]) ["label"] != null) {
				fight.PushesLabel = (string)((Hashtable)jsFight ["pushes"]) ["label"];
			}
			
			ArrayList jsGainsList = null;
			if (jsFight ["gain"] != null) {
				jsGainsList = (ArrayList)jsFight ["gain"];
			}
			// The fight-level gain list is added only for a won fight; a lost fight keeps just the
			// per-round effects.
			if ((jsGainsList != null) && (fight.IsWon)) {
				num = jsGainsList.Count;
				for (int i = 0; i < num; i ++) {
					cumulatedGainLosses.Add (parseGainLoss ((Hashtable)jsGainsList [i]));
				}
			}
			fight.Gains = GainLoss.Cumulate (cumulatedGainLosses);
			
			return fight;
		}
		
		#endregion
		
		#region Tournament
		
		public static Tournament ParseTournament (Hashtable js)
		{
			string stateString = (string)js ["state"];
			// Any state string other than the three known ones, including null, keeps this
			// null-state id.
			string stateId = "TournamentStateIdNull";
			
			if (stateString == "NextFightReady") {
				stateId = "TournamentStateIdNextFightReady";
			} else if (stateString == "WaitingFighters") {
				stateId = "TournamentStateIdWaitingFighters";
			} else if (stateString == "WaitingNextFight") {
				stateId = "TournamentStateIdWaitingNextFight";
			}
			
			Tournament t = new Tournament (stateId);
			
			if (js ["id"] != null) {
				t.ID = (string)js ["id"];
			}
			if (js ["numFightersTot"] != null) {
				t.NumFightersTotal = System.Convert.ToInt32 ((double)js ["numFightersTot"]);
			}
			if (js ["numFightersReg"] != null) {
				t.NumFightersRegistered = System.Convert.ToInt32 ((double)js ["numFightersReg"]);
			}
			if (js ["round"] != null) {
				t.CurrentRound = System.Convert.ToInt32 ((double)js ["round"]);
			}
			if (js ["gain"] != null) {
				t.Gain = parseGainLoss ((Hashtable)js ["gain"]);
			}
			if (js ["timeToNextFight"] != null) {
				// Seconds become a TimeSpan. TimeSpan(0,0,s) accepts values over 59, so 90 gives 1
				// minute 30 seconds.
				t.TimeToNextFight = parseTimeSpan (System.Convert.ToInt32 ((double)js ["timeToNextFight"]));
			}
			if ((js ["nextFightOpponent"] != null) && (((Hashtable)js ["nextFightOpponent"]) ["mid"] != null)) {
				t.NextFightOpponentID = (string)((Hashtable)js ["nextFightOpponent"]) ["mid"];
			}
			if (js ["joinCode"] != null) {
				t.JoinCode = (string)js ["joinCode"];
			}
			if (js ["nextFightLastOne"] != null) {
				t.IsNextFightLastOneForMe = (bool)js ["nextFightLastOne"];
			}
			// An embedded fight's opponent overrides the id read from nextFightOpponent above.
			if (js ["fight"] != null) {
				t.NextFight = ParseFight ((Hashtable)js ["fight"]);
				if (t.NextFight != null) {
					t.NextFightOpponentID = t.NextFight.OpponentMID;
				}
			}
			if (js ["price"] != null) {
				t.Price = parseGainLoss ((Hashtable)js ["price"]);
			}
			
			return t;
		}
		
		#endregion
		
		#region Parsing Tools
		
		/// <summary>
		/// Builds a fresh GainLoss from one JSON entry. It is used for round effects, fight gains,
		/// and the tournament gain and price.
		/// </summary>
		private static GainLoss parseGainLoss (Hashtable js)
		{
			GainLoss gl = new GainLoss ();
			gl.InitWithJsonHashtable (js);
			return gl;
		}
		
		private static System.TimeSpan parseTimeSpan (int jsSeconds)
		{
			System.TimeSpan ts = new System.TimeSpan (0, 0, jsSeconds);
			return ts;
		}
		
		#endregion
	}
}
