/*
 * Tests the results of one lottery game against a required count of a given result type. Options
 * cover the gained property, summing gain values, and a bomb rule. CheckProgress tallies matching
 * results in one pass. It then applies the collect, zero-count and bomb rules before comparing the
 * tally with NumInGame. The settings round-trip through a hashtable that leaves default values
 * out.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using static com.nordevo.project.phonefight.MainScene;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.missions.checkers.lottery
{
	public class MCConstraintLotteryGame : IJsonable, IMissionChecker
	{
		public LotteryGainType GainType;
		public int NumInGame;
		public String GainTargetPropId;
		public bool IsGainValueConcerned;
		public bool CollectProhibited;

		public MCConstraintLotteryGame(String js) {
			FromJson(js);
		}
		public MCConstraintLotteryGame(Hashtable js) {
			FromHashtable(js);
		}
		public MCConstraintLotteryGame() {}
		
		
		public bool FromJson (string json)
		{
			return FromHashtable(Scene.JsonParser.DecodeToHashtable(json));
		}

		public bool FromHashtable (Hashtable ht)
		{
			NumInGame = Convert.ToInt32((double)ht["numInGame"]);
			// An empty property id is stored as null, so it behaves the same as an absent one.
			GainTargetPropId = ht["gainTargetPropId"] != null && ((String)ht["gainTargetPropId"]).Length > 0 ? (String) ht["gainTargetPropId"] : null;
			IsGainValueConcerned = false;
			if (ht["gainValueConcerned"] != null) {
				IsGainValueConcerned = (bool)ht["gainValueConcerned"];
			}
			CollectProhibited = false;
			if (ht["collectProhibited"] != null) {
				CollectProhibited = (bool)ht["collectProhibited"];
			}
			
			GainType = LotteryGainType.Gain;
			if (ht["gainType"] != null) {
				foreach (LotteryGainType val in Enum.GetValues(typeof(LotteryGainType))) {
					// The gain type name is matched ignoring case, and ToHashtable writes it lower
					// case; missing or unknown names keep Gain.
					if (((String)ht["gainType"]).ToLower() == val.ToString().ToLower()) {
						GainType = val;
						break;
					}
				}
			}
			
			return true;
		}
		
		public String ToJson() {
			return Scene.JsonParser.EncodeHashtable(ToHashtable());
		}
		public Hashtable ToHashtable() {
			Hashtable ret = new Hashtable();
			ret.Add("numInGame", NumInGame);
			if (GainTargetPropId != null) {
				ret.Add("gainTargetPropId", GainTargetPropId);
			}
			// Defaults (Gain, false flags, null property) are omitted, and FromHashtable restores
			// the same defaults when keys are absent.
			if (GainType != LotteryGainType.Gain) {
				ret.Add("gainType", GainType.ToString().ToLower());
			}
			if (IsGainValueConcerned) {
				ret.Add("gainValueConcerned", IsGainValueConcerned);
			}
			if (CollectProhibited) {
				ret.Add("collectProhibited", CollectProhibited);
			}
			return ret;
		}
		
		public bool CheckProgress(Object param) {
			// Any other argument passes.
			if (!(param is List<LotteryGameResult>)) {
				return true;
			}
			
			List<LotteryGameResult> results = param as List<LotteryGameResult>;
			int nOk = 0;
			bool hasResultWithBomb = false;
			foreach (LotteryGameResult result in results) {
				if (result.ResultType == LotteryGainType.Bomb) {
					hasResultWithBomb = true;
				}
				if (result.ResultType != GainType) {
					continue;
				}
				
				if (GainType == LotteryGainType.Gain) {
					GainLoss gL = result.Gain.Gain;
					// String equality here also matches when both ids are null.
					if (gL.TargetPropId == GainTargetPropId) {
						// When values are concerned and the gain value is a boxed int,
						// GainValueToInt is added instead of 1; for example, with NumInGame 100,
						// gains giving 60 and 50 total 110 and pass if no bomb came up.
						if (IsGainValueConcerned && typeof(int) == gL.GainValue.GetType()) {
							nOk += gL.GainValueToInt;
						} else {
							nOk++;
						}
					} else if (GainTargetPropId != null && gL.TargetPropId != null && gL.TargetPropId.Contains("item") && GainTargetPropId.Contains("item")) {
						nOk++;
					}
				} else {
					nOk++;
				}
			}
			
			// With CollectProhibited, fewer than three results and no bomb fails at once.
			if (CollectProhibited && !hasResultWithBomb && results.Count < 3) {
				return false;
			}
			
			// A zero or negative count means no result of the type may occur.
			if (NumInGame <= 0) {
				return nOk == 0;
			}
			// Unless bombs are the goal, any bomb fails the game whatever the tally.
			if (GainType != LotteryGainType.Bomb && hasResultWithBomb) {
				return false;
			}
			return nOk >= NumInGame;
		}

		public double Progress {
			get {
				return 1;
			}
			set {}
		}
	}
}
