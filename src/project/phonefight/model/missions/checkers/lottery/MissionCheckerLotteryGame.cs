/*
 * Counts whole lottery games whose results satisfy every MCConstraintLotteryGame, up to NumTot.
 * FromHashtable builds the constraint list from the constraints array, and ToHashtable writes it
 * back while leaving out empty or false optional keys. CheckProgress copies CollectProhibited into
 * each constraint before checking it and adds a bomb rule for short result lists. It then
 * increments NumCurrent, or resets it to 0 under InARow.
 */
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.notif;
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.missions.checkers.lottery
{
	public class MissionCheckerLotteryGame : IJsonable, IMissionChecker
	{
		public int NumCurrent;
		
		public int NumTot;
		
		public bool InARow;
		
		public bool CollectProhibited; // bomb can't be collected
		
		public List<MCConstraintLotteryGame> Constraints; // game is done if all constraints are valid
		
		public MissionCheckerLotteryGame (string js) : base()
		{
			FromJson (js);
		}

		public MissionCheckerLotteryGame (Hashtable js) : base()
		{
			FromHashtable (js);
		}
		
		public MissionCheckerLotteryGame () : base()
		{
		}
		
		public bool FromJson(string json)
		{
			return FromHashtable (MainScene.Scene.JsonParser.DecodeToHashtable (json));
		}
		
		public bool FromHashtable (Hashtable ht)
		{
			// Numbers must be boxed doubles. numCurrent defaults to 0 when absent.
			NumTot = Convert.ToInt32((double)ht["numTot"]);
			NumCurrent = (ht ["numCurrent"] == null ? 0 : Convert.ToInt32((double)ht["numCurrent"]) );
			
			InARow = false;
			if(ht["inARow"] != null)
			{
				InARow = (bool) ht ["inARow"];
			}
			
			CollectProhibited = false;
			if(ht["collectProhibited"] != null)
			{
				CollectProhibited = (bool)ht["collectProhibited"];
			}
			
			// The list is created new even when there is no constraints key, and ToHashtable
			// relies on that when it reads Count.
			Constraints = new List<MCConstraintLotteryGame>();
			if ( ht ["constraints"] != null )
			{
				ArrayList constraintsHT = (ArrayList) ht["constraints"];
				foreach ( Hashtable cHT in constraintsHT )
				{
					Constraints.Add(new MCConstraintLotteryGame(cHT));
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
			ht.Add("checkerType", "MCT_LOTTERY_GAME");
			ht.Add("numTot", NumTot);
			ht.Add("numCurrent", NumCurrent);
			
			if ( Constraints.Count > 0 )
			{
				ArrayList constraintsHT = new ArrayList();
				foreach (MCConstraintLotteryGame c in Constraints)
				{
					constraintsHT.Add(c.ToHashtable());
				}
				
				ht.Add("constraints", constraintsHT);
			}			
			
			if ( InARow )
				ht.Add("inARow", InARow);
			
			if ( CollectProhibited )
				ht.Add("collectProhibited", CollectProhibited);
			
			return ht;
		}
	
		public bool CheckProgress (object param)
		{
			if (! (param is LotteryResultNotif))
				return false;
			
			LotteryResultNotif result = param as LotteryResultNotif;
			
			// Single-bubble results return false, so they never count toward this checker.
			if (result.IsOneBubbleResult)
				return false;
			
			List<LotteryGameResult> res = result.Result;
			
			bool allValid = true;
			
			// With no constraints the loop leaves allValid true, so every game passes this stage.
			foreach ( MCConstraintLotteryGame co in Constraints )
			{
				co.CollectProhibited = CollectProhibited;
				if ( !co.CheckProgress(res) )
				{
					allValid = false;
					break;
				}
			}	
			
			// When collecting is prohibited and fewer than three results came back, the game
			// counts only if one of them is a Bomb; an empty result list fails.
			if ( allValid && CollectProhibited && res.Count < 3 )
			{
				bool bombFound = true;
				foreach ( LotteryGameResult gr in res )
				{
					if ( gr.ResultType == LotteryGainType.Bomb )
						bombFound = false;
				}
				
				allValid = !bombFound;
			}
			
			
			if ( allValid )
			{
				NumCurrent += 1;
				return true;
			}
			else
			{
				// Under InARow a failed game erases the streak: pass, pass, fail leaves 0, not 2.
				if (InARow)
					NumCurrent = 0;			
				return true;
			}
		}
		

		public double Progress
		{
			get
			{
                    // Clamped to [0, 1]; 2 games of 4 gives 0.5.
                    double g = Math.Max(0, Math.Min(1, Convert.ToDouble(NumCurrent) / Convert.ToDouble(NumTot)));
					return g;
			}
			
        	set
        	{
                double gainCur = value * Convert.ToDouble(NumTot);
				NumCurrent = Convert.ToInt32(gainCur);
        	}
		}
	}
}
