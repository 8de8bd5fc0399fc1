/*
 * Runs one lucky bubble round. The constructor lays out twelve tappable bubbles and a rewards
 * strip, and NewGame supplies the ordered lottery results and preloads the sprites of the winning
 * ones. Each tap pops a bubble, and grabGain takes the next result from the front of the list, so
 * the order of the results, not the bubble chosen, decides the outcome. Wins accumulate in
 * collectableResults until Collect grants them; a bomb clears that list and starts the explosion
 * sequence. HARVEST, FINISHED and GAME_OVER tell the owning UI when to offer collect, when results
 * run out and when the round ends.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobiface;
using com.nordevo.project.phonefight.view.ui.popup;
using System;
using System.Collections.Generic;
using UnityEngine;



namespace com.nordevo.project.phonefight.view.ui.luckybubble.game {

	public class LuckyBubbleGame : LuckyBubbleRub {

		public static string HARVEST = "harvest";
		public static string FINISHED = "finished";
		public static string GAME_OVER = "gameOver";

		/// <summary>
		/// Computed once, when the type is initialized: half of MobiDisplay.Get(115f), truncated to
		/// an int.
		/// </summary>
		private static int bubbleHalfSize = (int)(MobiDisplay.Get(115f) * 0.5f);

		private const int bubbleCounts = 12;

		private List<LuckyBubble> bubbles;
		/// <summary>
		/// Scratch list filled by fillBubblesCopy and drained by Show and hideBubbles to pick
		/// bubbles in random order.
		/// </summary>
		private List<LuckyBubble> bubblesCopy;

		private Container cntBubbles;

		private LuckyBubbleRewards rewards;

		private List<LotteryGameResult> results;
		/// <summary>
		/// Results already won this round. Set to null after a bomb, which forfeits them, or after
		/// Collect, so they are granted at most once.
		/// </summary>
		private List<LotteryGameResult> collectableResults;

		private LuckyBubble targetedBubble;

		private MovieClip explosion;

		/// <summary>
		/// Makes HARVEST fire only on the first popped bubble.
		/// </summary>
		private bool allowHarvest = false;
		/// <summary>
		/// Set by hideBubbles and makeBubblesExplode; makeBubblesExplode and Hide skip their bubble
		/// pass once it is true.
		/// </summary>
		private bool bubblesHidden = false;

		/// <summary>
		/// Handle of the pending asset preload; cleared when loading ends, so Destroy only cancels
		/// loads still in progress.
		/// </summary>
		private string stackAssetsId;

		private MobiFaceUI mobiFaceUi;

		public bool Lost = false;
		public bool Ended = false;


		/**
		 * ==================================================================================\
		 * ======================================================================== INNER ===\
		 * ==================================================================================
		 */

		public LuckyBubbleGame() {
			// Its face plays a reaction to each revealed result.
			mobiFaceUi = (MobiFaceUI)MainScene.Scene.StatesManager.GetUI("uiMobiFace");
			bubblesCopy = new List<LuckyBubble>();
			initBubbles();
			initRewards();

		}

		private void touchUpHandler(Notif n) {
			// The tapped bubble is the notif's current target; its listener is removed so it
			// cannot be tapped twice.
			targetedBubble = (LuckyBubble)n.CurrentTarget;
			targetedBubble.RemoveNotifListener(TouchNotif.UP, touchUpHandler);

			targetedBubble.Explode();
			bubbles.Remove(targetedBubble);

			MainScene.Scene.SoundManager.PlayFX("sound_fx_bubble_pop");

			// The bubble is already out of bubbles, so later explosion or hide passes skip it.
			grabGain();

			if (!allowHarvest) {
				DispatchNotif(new Notif(LuckyBubbleGame.HARVEST));
				allowHarvest = true;
			}
		}

		private void clipCompleteHandler(Notif n) {
			// Detaches the finished clip and removes it from the bubble container.
			explosion.RemoveNotifListener(Notif.COMPLETE, clipCompleteHandler);
			cntBubbles.RemoveChild(explosion);

		}

		private void initBubbles() {
			cntBubbles = Pools.Container.Create();
			cntBubbles.X = MobiDisplay.Get(30);
			cntBubbles.Y = MobiDisplay.Get(300);
			AddChild(cntBubbles);

			bubbles = new List<LuckyBubble>();
			LuckyBubble bubble;

			int bubbleSize = bubbleHalfSize * 2;

			// Bubble X and Y are centres, which is why createExplosion centres its clip on them;
			// the first column and row start half a bubble in.
			int px = bubbleHalfSize;
			int py = bubbleHalfSize;
			for (int i = 0; i < bubbleCounts; ++i) {
				// Wraps every four bubbles: i = 4 and i = 8 start the second and third rows,
				// giving a 4 by 3 grid with MobiDisplay.Get(40) gaps.
				if (i % 4 == 0 && i != 0) {
					px = bubbleHalfSize;
					py += bubbleSize + MobiDisplay.Get(40);
				}

				bubble = new LuckyBubble();
				// Each bubble is nudged by a random offset of up to MobiDisplay.Get(20) either
				// way.
				bubble.X = px + UnityEngine.Random.Range(-MobiDisplay.Get(20), MobiDisplay.Get(20));
				bubble.Y = py + UnityEngine.Random.Range(-MobiDisplay.Get(20), MobiDisplay.Get(20));
				bubble.Interactive = true;
				bubble.AddNotifListener(TouchNotif.UP, touchUpHandler);

				cntBubbles.AddChild(bubble);
				bubbles.Add(bubble);

				px += bubbleSize + MobiDisplay.Get(40);
			}
		}

		private void initRewards() {
			rewards = new LuckyBubbleRewards();
			// Centred horizontally on the scene width.
			rewards.X = (int)(MainScene.WIDTH * 0.5f);
			rewards.Y = MobiDisplay.Get(120);
			AddChild(rewards);
		}
		private void grabGain() {
			// Results are consumed from the front; the tapped bubble does not affect which result
			// it reveals.
			LotteryGameResult result = results[0];
			results.RemoveAt(0);
            MainScene.Scene.DispatchNotif(new LotteryResultNotif("NTF_CMD_CHECK_MISSION_PROGRESS", result));
			// FINISHED fires on the last result of any type; the owning UI's mission step listens
			// for it.
			if (results.Count == 0) {
				DispatchNotif(new Notif(LuckyBubbleGame.FINISHED));
			}



			if (result.ResultType == LotteryGainType.Bomb) {

                // A bomb reports the already-won results plus the bomb as one batch, then drops
                // the won results so that Collect grants nothing.
                List<LotteryGameResult> winngs = new List<LotteryGameResult>(collectableResults);
                winngs.Add(result);
                MainScene.Scene.DispatchNotif(new LotteryResultNotif("NTF_CMD_CHECK_MISSION_PROGRESS", winngs));


                collectableResults = null;
				lose();
			} else {
				collectableResults.Add(result);
				if (result.ResultType == LotteryGainType.Gain) {
					winGain(result);
				}else if (result.ResultType == LotteryGainType.Lost) {
					winNothing();
				}

				// After the last non-bomb result, the remaining bubbles are made untappable and
				// hidden at once, since nothing is left to reveal.
				if(results.Count == 0){
					removeBubblesListeners();
					hideBubbles(0f);
				}
			}

		}

		private void lose() {
			Lost = true;
			rewards.AddReward("luckybubble_bomb_lucky");
			removeBubblesListeners();
			makeBubblesExplode(0.2f);
			rewards.Lost();
			// A GameOverCommand runs on this game after 0.95 s, while the bubble explosions start
			// at 0.2 s.
			Tween.Create(this).Delay(0.95f).Apply(TweenParams.Create().OnComplete(new GameOverCommand(this)));

			mobiFaceUi.Face.PlayBehavior("sad");
			MainScene.Scene.SoundManager.PlayFX("sound_fx_luckybubble_gameover_explosion");
		}

		private void winGain(LotteryGameResult result) {
			MainScene.Scene.SoundManager.PlayFX("sound_fx_gain");

			// The reward category is chosen first by the gain's target type, then by its target
			// property id. For example, a "state.WeakCurrency" gain shows as "coin" with its
			// integer value.
			if (result.Gain.Gain.Target is ItemDto) {
				rewards.AddReward(result.Gain.Gain.SpriteAssetIdMedium.SpriteID, result.Gain.Gain.SpriteAssetIdMedium.AssetID, "item");
				mobiFaceUi.Face.PlayBehavior("smile2");

				// An item prize also requests the "popupbuydetails" state for that item, which
				// returns to "luckybubble" when closed.
				PopupBuyDetailsParam p = new PopupBuyDetailsParam();
				p.ItemId = (result.Gain.Gain.Target as ItemDto).Id;
				p.DetailsType = "PopupBuyDetailsParamTypeItemWon";
				p.AfterCloseStateId = "luckybubble";
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetails", p));

			} else if (result.Gain.Gain.Target is SkinItem) {
				rewards.AddReward(result.Gain.Gain.SpriteAssetIdMedium.SpriteID, result.Gain.Gain.SpriteAssetIdMedium.AssetID, "skin");
				mobiFaceUi.Face.PlayBehavior("smile2");
			} else if (result.Gain.Gain.TargetPropId == "state.WeakCurrency") {
				rewards.AddReward(result.Gain.Gain.SpriteAssetIdMedium.SpriteID, result.Gain.Gain.SpriteAssetIdMedium.AssetID, "coin", result.Gain.Gain.GainValueToInt);
				mobiFaceUi.Face.PlayBehavior("smile2");
			} else if (result.Gain.Gain.TargetPropId == "state.StrongCurrency") {
				rewards.AddReward(result.Gain.Gain.SpriteAssetIdMedium.SpriteID, result.Gain.Gain.SpriteAssetIdMedium.AssetID, "sim", result.Gain.Gain.GainValueToInt);
				mobiFaceUi.Face.PlayBehavior("smile2");
			} else if (result.Gain.Gain.TargetPropId == "state.LotteryTickets") {
				rewards.AddReward(result.Gain.Gain.SpriteAssetIdMedium.SpriteID, result.Gain.Gain.SpriteAssetIdMedium.AssetID, "ticket", result.Gain.Gain.GainValueToInt);
				mobiFaceUi.Face.PlayBehavior("smile2");
			} else {
				rewards.AddReward(result.Gain.Gain.SpriteAssetIdMedium.SpriteID, result.Gain.Gain.SpriteAssetIdMedium.AssetID);
				mobiFaceUi.Face.PlayBehavior("smile2");
			}

		}

		private void winNothing() {
			MainScene.Scene.SoundManager.PlayFX("sound_fx_gain_nothing");
			rewards.AddReward("luckybubble_icon_nothing");
			mobiFaceUi.Face.PlayBehavior("angry");
		}

		private void fillBubblesCopy() {
			int length = bubbles.Count;
			// Appends in reverse order; its callers drain bubblesCopy to empty, so it starts empty
			// on each call.
			while (--length > -1) {
				bubblesCopy.Add(bubbles[length]);
			}
		}

		private void removeBubblesListeners() {
			int length = bubbles.Count;
			while (--length > -1) {
				bubbles[length].RemoveNotifListener(TouchNotif.UP, touchUpHandler);
			}
		}

		private void makeBubblesExplode(float delay) {
			// Runs at most once, and not after hideBubbles, since both set bubblesHidden.
			if (!bubblesHidden) {
				bubblesHidden = true;

				LuckyBubble bubble;
				int length = bubbles.Count;
				while (--length > -1) {
					// Delays grow towards the front of the list. With three bubbles left and a
					// delay of 0.2, indexes 2, 1 and 0 get 0.275, 0.425 and 0.425.
					delay += length == 0 ? 0f : 0.15f / length;

					bubble = bubbles[length];
					bubble.Stop();
					bubble.RemoveNotifListener(TouchNotif.UP, touchUpHandler);

					// A tween command creates the explosion clip at the bubble's current position
					// once that bubble's delay has elapsed.
					Tween.Create(bubble).Delay(delay).Apply(TweenParams.Create().OnComplete(new CreateExplosionCommand(this, bubble.X, bubble.Y)));
					bubble.Explode(delay);

					// Walking from the end means RemoveAt does not shift entries not yet visited.
					bubbles.RemoveAt(length);
				}
			}
		}


		private void createExplosion(float px, float py) {
			// Only one explosion clip exists at a time; a new one destroys the previous clip even
			// if it has not completed.
			if (explosion != null) {
				explosion.RemoveNotifListener(Notif.COMPLETE, clipCompleteHandler);
				explosion.Destroy();
				explosion = null;
			}

			explosion = new MovieClip("luckybubble_bombe_bulle_", 1, 5);
			// Centres the clip on the given point.
			explosion.X = px - explosion.Width * 0.5f;
			explosion.Y = py - explosion.Height * 0.5f;
			explosion.Loop = false;
			explosion.Exposition = 5;
			explosion.AutoDestroy = true;
			explosion.Play();
			explosion.AddNotifListener(Notif.COMPLETE, clipCompleteHandler);
			cntBubbles.AddChild(explosion);
		}

		private void hideBubbles(float delay) {
			// Set first, so a later makeBubblesExplode or Hide does not run a second pass.
			bubblesHidden = true;

			fillBubblesCopy();
			LuckyBubble bubble;

			int bIndex;
			int aIndex = 0;
			while (bubblesCopy.Count != 0) {
				// The int overload of Random.Range excludes its maximum, so the last entry of the
				// copy is only picked when it is the only one left (Range(0, 0) returns 0).
				bIndex = UnityEngine.Random.Range(0, bubblesCopy.Count - 1);
				bubble = bubblesCopy[bIndex];

				// Staggered delays: starting from 0, bubbles hide at 0, 0.2, 0.3, 0.367 and so on.
				delay += aIndex == 0 ? 0f : 0.2f / aIndex;

				bubble.RemoveNotifListener(TouchNotif.UP, touchUpHandler);
				bubble.Hide(delay);

				bubblesCopy.RemoveAt(bIndex);
				// Both lists start at the same count and lose one entry per pass, so bubbles is
				// empty when the loop ends.
				bubbles.RemoveAt(bIndex);

				aIndex++;
			}
		}

		/**
		 * ==================================================================================\
		 * ===================================================================== OVERRIDE ===\
		 * ==================================================================================
		 */
		public void NewGame(List<LotteryGameResult> results) {
			this.results = results;
			collectableResults = new List<LotteryGameResult>();


			//Preload assets for win
			List<string> assetsIds = new List<string>();
			// Only Gain results have sprites to preload; Lost and Bomb results use fixed icons.
			for(int i=0, length = results.Count; i<length; i++){
				if (results[i].ResultType == LotteryGainType.Gain) {
					assetsIds.Add(results[i].Gain.Gain.SpriteAssetIdMedium.AssetID);
				}
			}

			// A preload still pending from a previous call is cancelled before the new one is
			// stacked.
			if (stackAssetsId != null) {
				MainScene.Scene.AssetsManager.CancelStackForUis(stackAssetsId);
			}
			// Stacked under "uiLuckyBubble", the UniqueName of the owning UI, at VERY_HIGH
			// priority.
			stackAssetsId = MainScene.Scene.AssetsManager.StackAssetsForUisAndLoad(assetsIds, new List<string> { "uiLuckyBubble" }, Priority.VERY_HIGH, onAssetsLoaded);
        }
		private void onAssetsLoaded(Notif n) {
			stackAssetsId = null;
		}

		public override void Show(float delay) {
			// The rewards strip appears one second after the first bubble.
			rewards.Show(delay + 1f);

			fillBubblesCopy();
			LuckyBubble bubble;
			int bIndex;
			int aIndex = 0;
			while (bubblesCopy.Count != 0) {
				bIndex = UnityEngine.Random.Range(0, bubblesCopy.Count - 1);
				bubble = bubblesCopy[bIndex];

				// With a delay of 0.3, bubbles appear at 0.3, 0.65, 0.825 and so on; unlike
				// hideBubbles, this leaves bubbles untouched.
				delay += aIndex == 0 ? 0f : 0.35f / aIndex;
				bubble.Show(delay, true);

				bubblesCopy.RemoveAt(bIndex);
				aIndex++;
			}
		}

		public override void Hide(float delay) {
			rewards.Hide();

			// Bubbles already exploded by a bomb or hidden after the last result are not hidden
			// again.
			if (!bubblesHidden) {
				hideBubbles(delay);
			}

			// The game destroys itself through a tween command after the hide animations have had
			// time to run.
			Tween.Create(this).Delay(!bubblesHidden ? 1.5f : 0.5f).Apply(TweenParams.Create().OnComplete(new DestroyDisplayObjectCommand(this)));
		}

		public void Collect(float delay) {
			// Null after a bomb or a previous Collect, in which case nothing is granted.
			if (collectableResults != null) {
                if (collectableResults.Count > 0)
                {
                    MainScene.Scene.DispatchNotif(new LotteryResultNotif("NTF_CMD_CHECK_MISSION_PROGRESS", collectableResults));
                }

                foreach (LotteryGameResult result in collectableResults) {
					// Each gain is granted after the whole batch has been reported for mission
					// progress.
					result.CollectGain();
				}
			}
			// Nulled so that repeated calls grant nothing.
			collectableResults = null;

			removeBubblesListeners();
			rewards.Collect();
		}

		public void GameOver(bool andCollect) {
			Ended = true;
			// LuckyBubbleUI handles GAME_OVER by choosing the next panel. Collect runs only after
			// this dispatch, so listeners see Ended set but the gains not yet granted.
			DispatchNotif(new Notif(GAME_OVER));
			if (andCollect) Collect(0.15f);
		}

		/// <summary>
		/// Public entry point used by CreateExplosionCommand.
		/// </summary>
		public void CreateExplosion(float px, float py) {
			createExplosion(px, py);
		}

		public override void Destroy() {
			// Cancels a preload that is still in progress.
			if (stackAssetsId != null) {
				MainScene.Scene.AssetsManager.CancelStackForUis(stackAssetsId);
			}

			if (explosion != null) {
				explosion.RemoveNotifListener(Notif.COMPLETE, clipCompleteHandler);
				explosion.Destroy();
			}

			base.Destroy();
		}
	}

	/// <summary>
	/// Tween completion command that holds a game and a point, and creates that game's explosion
	/// there when the tween ends.
	/// </summary>
	public class CreateExplosionCommand : TweenCommand {

		private LuckyBubbleGame game;
		private float x;
		private float y;

		public CreateExplosionCommand(LuckyBubbleGame game, float x, float y) {
			this.game = game;
			this.x = x;
			this.y = y;
		}

		public override void Execute() {
			game.CreateExplosion(x, y);
		}
	}


}
