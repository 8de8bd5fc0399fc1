/*
 * Wraps a Hashtable decoded from JSON and builds lottery configurations from it. SetData or a
 * data-taking constructor must run before any getter, because every method reads the data field
 * directly. The "coins" list is chosen by player level and the "values" entry by the
 * consecutive-day count modulo 4. Each recognized key present in that entry becomes one
 * LotteryGain, with its reward amount taken from the "coins", "sims" or "tickets" lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.model.user.dto;

namespace com.nordevo.project.phonefight.model.db
{
	public class LotteryGameMaker
	{
		private Hashtable data;
		
		public LotteryGameMaker ()
		{
		}
		
		public LotteryGameMaker(string json){
			SetData(json);
		}
		
		public LotteryGameMaker(Hashtable ht){
			SetData(ht);
		}
		
		/// <summary>
		/// Decoding goes through the scene's shared parser, so the string constructor and
		/// SetData(string) need MainScene.Scene to be available.
		/// </summary>
		private IStringToObject jsonParser{
			get{ return MainScene.Scene.JsonParser;}
		}
		
		public void SetData(string json){
			SetData(this.jsonParser.DecodeToHashtable(json));
		}
		
		public void SetData(Hashtable ht){
			data=ht;
		}
		
		public ArrayList GetFirstFakedLotteryGames(){
			// Returns null when the key is missing; a value of another type makes the cast throw.
			if(data["firstGamesGains"]==null)return null;
			return (ArrayList)data["firstGamesGains"];
		}
		
		public ArrayList GetFirstFakedLotteryGameAtIndex(int ind){
			// Any index outside 0..Count-1, or a missing list, yields null rather than an
			// exception.
			if(ind<0)return null;
			ArrayList firstFakedLotteryGames=GetFirstFakedLotteryGames();
			if(firstFakedLotteryGames==null)return null;
			if(ind >= firstFakedLotteryGames.Count) return null;
			return (ArrayList)firstFakedLotteryGames[ind]; 
		}
		
		public int GetFirstFakedLotteryGamesNum(){
			if(data["firstGamesGains"]==null) return 0;
			return ((ArrayList)data["firstGamesGains"]).Count;
		}
		
		/// <summary>
		/// Level indexes are treated as 1-based, so levelInd 1 reads coins[0]. Zero, too-large
		/// indexes or a null entry fall back to the last list, so with three entries, level 7 reads
		/// coins[2].
		/// </summary>
		private ArrayList getCoinsValuesByLevel(int levelInd){
			ArrayList coins=(ArrayList)data["coins"];
			
			levelInd-=1;
			
			if(levelInd>=0 && levelInd<coins.Count && coins[levelInd]!=null){
				return (ArrayList)coins[levelInd];
			}
			return (ArrayList)coins[coins.Count-1];
		}
		
		/// <summary>
		/// consecutiveDays is not used here. The amount depends only on the level's coin list and
		/// the pack id, which picks entry 0, 1 or 2 for coins1, coins2 and coins3; any other id
		/// returns null.
		/// </summary>
		public GainLoss GetLotteryCoinsGainLoss(int consecutiveDays, Level level, string coinsPackId){
			ArrayList coins=getCoinsValuesByLevel(level.Index);
			GainLoss coinsGainLoss=null;
				
			if(coinsPackId=="coins1"){
				coinsGainLoss=new GainLoss("state.WeakCurrency",
					                                GainLossOperation.ADDITION,
					                                false,
					                                Convert.ToInt32(coins[0]));
				coinsGainLoss.SpriteAssetIdMedium=new SpriteAssetID("luckyblubble_gain_coin_1", "luckybubble");
				return coinsGainLoss;
			}else if(coinsPackId=="coins2"){
				coinsGainLoss=new GainLoss("state.WeakCurrency",
				                               GainLossOperation.ADDITION,
				                               false,
				                               Convert.ToInt32(coins[1]));
				coinsGainLoss.SpriteAssetIdMedium=new SpriteAssetID("luckyblubble_gain_coin_2", "luckybubble");
				return coinsGainLoss;
			}else if(coinsPackId=="coins3"){
				coinsGainLoss=new GainLoss("state.WeakCurrency",
				                               GainLossOperation.ADDITION,
				                               false,
				                               Convert.ToInt32(coins[2]));
				coinsGainLoss.SpriteAssetIdMedium=new SpriteAssetID("luckyblubble_gain_coin_3", "luckybubble");
				return coinsGainLoss;
			}
			
			return null;
		}
		
		public LotteryGame GetLotteryGame(int consecutiveDays, Level level){
			// The day counter cycles through the first four entries of values, so 5 consecutive
			// days reads values[1].
			int cDay=consecutiveDays % 4;
			ArrayList coins=getCoinsValuesByLevel(level.Index);
			ArrayList sims=(ArrayList)data["sims"];
			ArrayList tickets=(ArrayList)data["tickets"];
			ArrayList values=(ArrayList)data["values"];
			Hashtable ht=(Hashtable)values[cDay];
			
			LotteryGame lotteryGame=new LotteryGame();
			List<LotteryGain> gains=new List<LotteryGain>();
			
			// Each value in the chosen entry is unboxed as double, so JSON numbers must decode to
			// doubles. A missing key adds no gain, and gains are added in this fixed order.
			if(ht["bomb"]!=null){
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["bomb"]), LotteryGainType.Bomb, null));
			}
			
			if(ht["lost"]!=null){
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["lost"]), LotteryGainType.Lost, null));
			}
			
			GainLoss entityGainLoss;
			// Coin gains reuse GetLotteryCoinsGainLoss, so their amounts follow the same level
			// lookup as the coins list fetched above.
			if(ht["coins1"]!=null){
				entityGainLoss=GetLotteryCoinsGainLoss(consecutiveDays, level, "coins1");
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["coins1"]), LotteryGainType.Gain, entityGainLoss));
			}
			
			if(ht["coins2"]!=null){
				entityGainLoss=GetLotteryCoinsGainLoss(consecutiveDays, level, "coins2");
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["coins2"]), LotteryGainType.Gain, entityGainLoss));
			}
			
			if(ht["coins3"]!=null){
				entityGainLoss=GetLotteryCoinsGainLoss(consecutiveDays, level, "coins3");
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["coins3"]), LotteryGainType.Gain, entityGainLoss));
			}
			
			// sim1 and sim2 take their StrongCurrency amounts from sims[0] and sims[1]. These are
			// unboxed as double, unlike the coin amounts, which go through Convert alone.
			if(ht["sim1"]!=null){
				entityGainLoss=new GainLoss("state.StrongCurrency",
					                                GainLossOperation.ADDITION,
					                                false,
					                                Convert.ToInt32((double)sims[0]));
				entityGainLoss.SpriteAssetIdMedium=new SpriteAssetID("luckyblubble_gain_sim_1", "luckybubble");
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["sim1"]), LotteryGainType.Gain, entityGainLoss));
			}
			
			if(ht["sim2"]!=null){
				entityGainLoss=new GainLoss("state.StrongCurrency",
				                                GainLossOperation.ADDITION,
				                                false,
				                                Convert.ToInt32((double)sims[1]));
				entityGainLoss.SpriteAssetIdMedium=new SpriteAssetID("luckyblubble_gain_sim_2", "luckybubble");
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["sim2"]), LotteryGainType.Gain, entityGainLoss));
			}
			
			// Tickets follow the same pattern, adding tickets[0] or tickets[1] to
			// state.LotteryTickets.
			if(ht["ticket1"]!=null){
				entityGainLoss=new GainLoss("state.LotteryTickets",
				                                GainLossOperation.ADDITION,
				                                false,
				                                Convert.ToInt32((double)tickets[0]));
				entityGainLoss.SpriteAssetIdMedium=new SpriteAssetID("luckyblubble_gain_ticket_1", "luckybubble");
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["ticket1"]), LotteryGainType.Gain, entityGainLoss));
			}
			
			if(ht["ticket2"]!=null){
				entityGainLoss=new GainLoss("state.LotteryTickets",
				                                GainLossOperation.ADDITION,
				                                false,
				                                Convert.ToInt32((double)tickets[1]));
				entityGainLoss.SpriteAssetIdMedium=new SpriteAssetID("luckyblubble_gain_ticket_2", "luckybubble");
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["ticket2"]), LotteryGainType.Gain, entityGainLoss));
			}
			
			// Item and skin gains assign true to an IsOwned target built with a null argument and
			// carry no sprite asset.
			if(ht["item"]!=null){
				entityGainLoss=new GainLoss(GainLossUtilities.TargetPropIds.Item.IsOwned(null),
				                                GainLossOperation.ASSIGNMENT,
				                                false,
				                                (object)true);
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["item"]), LotteryGainType.Gain, entityGainLoss));
			}
			
			if(ht["skin"]!=null){
				entityGainLoss=new GainLoss(GainLossUtilities.TargetPropIds.Skin.IsOwned(null),
				                                GainLossOperation.ASSIGNMENT,
				                                false,
				                                (object)true);
				gains.Add(new LotteryGain(Convert.ToInt32((double)ht["skin"]), LotteryGainType.Gain, entityGainLoss));
			}
			
			// The game holds only the gains list, so an entry with none of the recognized keys
			// yields a game with an empty list.
			lotteryGame.Gains=gains;
			
			return lotteryGame;
		}
	}
}
