/*
 * Counts fights that meet a set of conditions towards a target of NumFightsTot, and reports
 * progress as the clamped ratio of the two. Each fight arrives as a FightNotif in CheckProgress.
 * It first tests the opponent through checkOpponent, then the player's own equipment and skin
 * through the nested item and skin constraints, and finally the required outcome. A fight that
 * fails any test leaves the count alone, or resets it to zero when InARow is set. All settings,
 * including the nested constraints and the running count, round-trip through a hashtable tagged
 * with the fights checker type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using static com.nordevo.project.phonefight.MainScene;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.missions.checkers.factory;

namespace com.nordevo.project.phonefight.model.missions.checkers.fight
{
	public class MissionCheckerFights : IJsonable, IMissionChecker
	{
		public int NumFightsTot;
		public bool InARow;
		/// <summary>
		/// Running count; a failed or wrong-outcome fight sets it back to 0 when InARow is set.
		/// </summary>
		public int NumFightsCurrent;
		
		public FightMissionAction Action;
		public FightMissionOpLevel OpLevel;
		public FightMissionOpDistance OpDistance;
		public bool OpFriend;
		public String OpId;
		public MCConstraintFightsItem Equip;
		public MCConstraintFightsItem OpEquip;
		public MCConstraintFightsSkin Skin;
		public MCConstraintFightsSkin OpSkin;

		public MissionCheckerFights(String js) {
			FromJson(js);
		}
		public MissionCheckerFights(Hashtable js) {
			FromHashtable(js);
		}
		public MissionCheckerFights() {}
		
		
		public bool FromJson (string json)
		{
			return FromHashtable(Scene.JsonParser.DecodeToHashtable(json));
		}

		public bool FromHashtable (Hashtable ht)
		{
			// Numbers are unboxed as double before conversion, so they must be stored as doubles;
			// numFightsTot is required, numFightsCurrent defaults to 0.
			NumFightsTot = Convert.ToInt32((double)ht["numFightsTot"]);
			NumFightsCurrent = ht["numFightsCurrent"] != null ? Convert.ToInt32((double)ht["numFightsCurrent"]) : 0;
			// inARow and opFriend are only written when present, so an absent key keeps the
			// field's current value.
			if (ht["inARow"] != null) {
				InARow = (bool)ht["inARow"];
			}
			if (ht["opFriend"] != null) {
				OpFriend = (bool)ht["opFriend"];
			}
			OpId = ht["opId"] != null ? (String) ht["opId"] : null;
			
			Action = FightMissionAction.None;
			// Enum names must match a member's name exactly; missing or unknown values leave None,
			// which disables that condition.
			if (ht["action"] != null) {
				foreach (FightMissionAction val in Enum.GetValues(typeof(FightMissionAction))) {
					if ((String)ht["action"] == val.ToString()) {
						Action = val;
						break;
					}
				}
			}
			
			OpLevel = FightMissionOpLevel.None;
			if (ht["opLevel"] != null) {
				foreach (FightMissionOpLevel val in Enum.GetValues(typeof(FightMissionOpLevel))) {
					if ((String)ht["opLevel"] == val.ToString()) {
						OpLevel = val;
						break;
					}
				}
			}
			
			OpDistance = FightMissionOpDistance.None;
			if (ht["opDistance"] != null) {
				foreach (FightMissionOpDistance val in Enum.GetValues(typeof(FightMissionOpDistance))) {
					if ((String)ht["opDistance"] == val.ToString()) {
						OpDistance = val;
						break;
					}
				}
			}
			
			// Each nested constraint is built from its own sub-hashtable; an absent key leaves it
			// null and its check skipped.
			Equip = ht["equip"] != null ? new MCConstraintFightsItem((Hashtable)ht["equip"]) : null;
			OpEquip = ht["opEquip"] != null ? new MCConstraintFightsItem((Hashtable)ht["opEquip"]) : null;
			Skin = ht["skin"] != null ? new MCConstraintFightsSkin((Hashtable)ht["skin"]) : null;
			OpSkin = ht["opSkin"] != null ? new MCConstraintFightsSkin((Hashtable)ht["opSkin"]) : null;
			
			return true;
		}
		
		public String ToJson() {
			return Scene.JsonParser.EncodeHashtable(ToHashtable());
		}
		public Hashtable ToHashtable() {
			Hashtable ret = new Hashtable();
			ret.Add("numFightsTot", NumFightsTot);
			ret.Add("numFightsCurrent", NumFightsCurrent);
			ret.Add("inARow", InARow);
			ret.Add("opFriend", OpFriend);
			ret.Add("action", Action.ToString());
			ret.Add("opLevel", OpLevel.ToString());
			ret.Add("opDistance", OpDistance.ToString());
			// Writing the fights type code lets MissionCheckersFactory.GetChecker rebuild this
			// class from the hashtable.
			ret.Add("checkerType", MissionCheckersFactory.MISSION_CHECKER_TYPE_FIGHTS);
			if (Equip != null) {
				ret.Add ("equip", Equip.ToHashtable());
			}
			if (OpEquip != null) {
				ret.Add("opEquip", OpEquip.ToHashtable());
			}
			if (Skin != null) {
				ret.Add ("skin", Skin.ToHashtable());
			}
			if (OpSkin != null) {
				ret.Add("opSkin", OpSkin.ToHashtable());
			}
			if (OpId != null) {
				ret.Add("opId", OpId);
			}
			return ret;
		}
		
		public bool CheckProgress(Object param)
		{
			// Only non-FightNotif arguments return false; every fight notification returns true
			// whether or not it counted.
			if (!(param is FightNotif)) {
				return false;
			}
			
			Fight fight = ((FightNotif)param).Fight;
			
			// When the opponent's details are not available, all opponent conditions are skipped
			// and the fight can still count.
			DistantMobiDescription dest = Scene.MobiManager.GetMobiDetails(fight.OpponentMID, true);
			if (dest != null &&
				!checkOpponent(dest, fight.UnknownFacebookFriend != null)) {
				if (InARow) {
					NumFightsCurrent = 0;
				}
				return true;
			}
			
			// The player's own equipment and skin are read from the current mobi state, not from
			// the fight.
			if (Equip != null && !Equip.CheckProgress(Scene.MobiManager.MobiState.EquipedItemsDto)) {
				if (InARow) {
					NumFightsCurrent = 0;
				}
				return true;
			}
			
			if (Skin != null && !Skin.CheckProgress(Scene.MobiManager.MobiState.Skin)) {
				if (InARow) {
					NumFightsCurrent = 0;
				}
				return true;
			}
			
			// With no action required, any fight passing the conditions counts, won or lost.
			if (this.Action == FightMissionAction.None) {
				++this.NumFightsCurrent;
				return true;
			}
			// && binds tighter than ||, so this reads as a won fight for Win or a lost fight for
			// Loose.
			if (this.Action == FightMissionAction.Win && fight.IsWon ||
				this.Action == FightMissionAction.Loose && !fight.IsWon) {
				++this.NumFightsCurrent;
				return true;
			}
			
			// A fight with the wrong outcome only resets the count in a row; for example InARow
			// with Win and results win, win, loss gives 1, 2, then 0.
			if (!InARow) {
				return true;
			}
			
			this.NumFightsCurrent = 0;
			return true;
		}
		
		public double Progress {
			get {
				// Example: 3 of 4 fights gives 0.75, and 6 of 4 is clamped to 1.
				return Math.Max(0, Math.Min(1, Convert.ToDouble(this.NumFightsCurrent) / Convert.ToDouble(this.NumFightsTot)));
			}
			set {
				// Setting maps a fraction back to a count with Convert.ToInt32, which rounds a
				// midpoint to even: 0.5 of 5 gives 2.
				double cur = value * Convert.ToDouble(this.NumFightsTot);
				this.NumFightsCurrent = Convert.ToInt32(cur);
			}
		}
		
		
		private bool checkOpponent(DistantMobiDescription op, bool isUnknownFbFriend) {
			// Each set condition can rule the opponent out on its own; all must hold for true.
			if (OpId != null && op.MobiDto.MobiID != OpId) {
				return false;
			}
			
			MobiState myState = Scene.MobiManager.MobiState;
			// Levels compare LevelIndex with the player's own: Greater needs a strictly higher
			// index, Less a strictly lower one.
			if (OpLevel != FightMissionOpLevel.None) {
				if (OpLevel == FightMissionOpLevel.Equal && op.MobiState.LevelIndex != myState.LevelIndex) {
					return false;
				}
				if (OpLevel == FightMissionOpLevel.Greater && op.MobiState.LevelIndex <= myState.LevelIndex) {
					return false;
				}
				if (OpLevel == FightMissionOpLevel.Less && op.MobiState.LevelIndex >= myState.LevelIndex) {
					return false;
				}
			}
			
			// The classification is fetched once and shared by the distance and friend tests; a
			// null result fails whichever of them is set.
			Dictionary<MobiManager.MobiClassif, List<String>> classif = Scene.MobiManager.GetClassifiedMobisIDs(false);
			if (OpDistance != FightMissionOpDistance.None) {
				// NearBy needs the opponent listed in the Geo group.
				if (OpDistance == FightMissionOpDistance.NearBy) {
					if (classif == null) {
						return false;
					}
					if (!classif.ContainsKey(MobiManager.MobiClassif.Geo)) {
						return false;
					}
					if (!classif[MobiManager.MobiClassif.Geo].Contains(op.MobiDto.MobiID)) {
						return false;
					}
				}
				if (OpDistance == FightMissionOpDistance.VeryClose) {
					// VeryClose needs a distance from 0 up to the VeryCloseDistanceInMeters game
					// setting; a negative distance fails.
					if (op.Distance < 0 || op.Distance > Scene.DbManager.GameSettings.GetDouble("VeryCloseDistanceInMeters")) {
						return false;
					}
				}
			}
			
			// A fight flagged with an unknown Facebook friend meets the friend condition without a
			// lookup; otherwise the opponent must be in the Friend group.
			if (OpFriend && !isUnknownFbFriend) {
				if (classif == null) {
					return false;
				}
				if (!classif.ContainsKey(MobiManager.MobiClassif.Friend)) {
					return false;
				}
				if (!classif[MobiManager.MobiClassif.Friend].Contains(op.MobiDto.MobiID)) {
					return false;
				}
			}
			// The opponent's equipment and skin come from its own mobi state and use the same
			// constraint classes as the player's.
			if (OpEquip != null && !OpEquip.CheckProgress(op.MobiState.EquipedItemsDto)) {
				return false;
			}
			if (OpSkin != null && !OpSkin.CheckProgress(op.MobiState.Skin)) {
				return false;
			}
			
			return true;
		}
	}
}
