/*
 * Tracks a mission that counts single lottery results of one LotteryGainType, optionally narrowed
 * to one gain target and optionally weighted by the gain's value. FromHashtable and ToHashtable
 * use the same keys, and FromJson and ToJson wrap them through the scene's JSON parser.
 * CheckProgress takes each notification and raises NumGainsCurrent. Progress turns that count into
 * a fraction of NumGainsTot.
 */
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.notif;
using System;
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.missions.checkers.lottery
{
	public class MissionCheckerLotteryBubble : IJsonable, IMissionChecker
	{
		public LotteryGainType GainType;
		
		public int NumGainsCurrent;
		
		public int NumGainsTot;
		
		public string GainTargetPropId;
		
		public bool IsGainValueConcerned;
		
		public MissionCheckerLotteryBubble (string js) : base()
		{
			FromJson (js);
		}

		public MissionCheckerLotteryBubble (Hashtable js) : base()
		{
			FromHashtable (js);
		}
		
		public MissionCheckerLotteryBubble () : base()
		{
		}
		
		public bool FromJson(string json)
		{
			return FromHashtable (MainScene.Scene.JsonParser.DecodeToHashtable (json));
		}
		
		public bool FromHashtable (Hashtable ht)
		{
			// numGainsTot is required. It and numGainsCurrent must arrive boxed as double, because
			// the cast unboxes them before conversion. A missing numGainsCurrent starts the count
			// at 0.
			NumGainsTot = Convert.ToInt32((double)ht["numGainsTot"]);
			NumGainsCurrent = (ht ["numGainsCurrent"] == null ? 0 : Convert.ToInt32((double)ht["numGainsCurrent"]) );
			
			// An empty string is stored as null, so it matches results whose gain target is also
			// null.
			GainTargetPropId = ht["gainTargetPropId"] != null && ((string)ht["gainTargetPropId"]).Length > 0 ? (string)ht["gainTargetPropId"] : null;
			
			IsGainValueConcerned = false;
			if ( ht["gainValueConcerned"] != null )
			{
				IsGainValueConcerned = (bool) ht["gainValueConcerned"];
			}
			
			GainType = LotteryGainType.Gain;
			
			if ( ht["gainType"] != null )
			{
				// The name match ignores case, so "bomb" selects LotteryGainType.Bomb; an unknown
				// name keeps the default Gain.
				foreach ( LotteryGainType glt in Enum.GetValues(typeof(LotteryGainType)) )
				{
					if ( ((string)ht["gainType"]).ToLower() == glt.ToString().ToLower()  )
					{
						GainType = glt;					
						break;
					}
				}
			}
			
			return true;
		}
		
		public string ToJson ()
		{
			return MainScene.Scene.JsonParser.EncodeHashtable (ToHashtable());
		}
		
		public Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			ht.Add("checkerType", "MCT_LOTTERY_BUBBLE");
			ht.Add("numGainsTot", NumGainsTot);
			ht.Add("numGainsCurrent", NumGainsCurrent);
			
			if ( GainTargetPropId != null )
				ht.Add("gainTargetPropId", GainTargetPropId);
			
			// Default values are left out, and FromHashtable restores them.
			if ( GainType != LotteryGainType.Gain )
				ht.Add("gainType", GainType.ToString().ToLower());
			
			if ( IsGainValueConcerned )
				ht.Add("gainValueConcerned", IsGainValueConcerned);
	
			return ht;
		}

	
		public bool CheckProgress (object param)
		{
			// Returns false only for a missing or non-single result; every handled result returns
			// true, whether it was counted or not.
			if (! (param is LotteryResultNotif))
				return false;
			
			LotteryGameResult res = (param as LotteryResultNotif).OneResult;
			
			if(res == null)
				return false;
			
			// wrong type of result
			if ( res.ResultType != GainType )
				return true;
			
			if (GainType != LotteryGainType.Gain)
			{
				NumGainsCurrent++;
				return true;
			}
			else
			{
				GainLoss g = res.Gain.Gain;
			
				if(g.TargetPropId == GainTargetPropId)
				{
					// With IsGainValueConcerned and an int gain value, a gain of 50 adds 50;
					// otherwise each matching gain adds 1.
					if ( IsGainValueConcerned && g.GainValue.GetType () == typeof(int) ) 
						NumGainsCurrent += g.GainValueToInt;
					else
						NumGainsCurrent += 1;
						
					return true;
				}
				else
				{
					// item is a non specific gain
					if(g.TargetPropId != null && g.TargetPropId.Contains("item") && GainTargetPropId != null && GainTargetPropId.Contains("item"))
					{
						NumGainsCurrent += 1;
					}
				}
			}
			
			return true;	
		}
		

		public double Progress
		{
			get
			{
                    // Clamped to [0, 1], so 7 gains of 5 gives 1.
                    double g = Math.Max(0, Math.Min(1, Convert.ToDouble(NumGainsCurrent) / Convert.ToDouble(NumGainsTot)));
					return g;
			}
			
        	set
        	{
                double gainCur = value * Convert.ToDouble(NumGainsTot);
				// Convert.ToInt32 rounds half to even: 0.5 of 5 is 2.5, which stores 2.
				NumGainsCurrent = Convert.ToInt32(gainCur);
        	}
		}
	}
}
