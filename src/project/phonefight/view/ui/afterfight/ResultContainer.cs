/*
 * Builds the animated fight result panel. Each fighter's face is placed in its own container with
 * a foreground shape, and both slide in from off screen. A hand graphic drops in and grows, and
 * outside tournament fights a win or lose text spins in. The faces are public so AfterFightUI can
 * set their behaviours after construction.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.fights;

namespace com.nordevo.project.phonefight.view.ui.afterfight
{
	public class ResultContainer : Container
	{
		public Shape bg;
		public MobiBt btFB;
		public MobiBt btRefight;
		public Face mobi;
		public Shape mobiFg;
		public Container mobiContainer;
		public Face opponent;
		public Shape opponentFg;
		public Container opponentContainer;
		public Shape resultHand;
		public CenteredContent resultText;

		public AfterFightUIParam uiParam;
		
		
		public ResultContainer(AfterFightUIParam param)
		{
			uiParam = param;
			bg = Pools.Shape.Create("afterfight_result_bg");
			bg.Interactive = true;
			AddChild(bg);

			mobiContainer = Pools.Container.Create();
			// Face of 310 by 460 units, offset 5 units inside its container, with the foreground
			// shape added after it.
			mobi = new Face(MainScene.Scene.MobiManager.MobiState.Skin, MobiDisplay.Get(300 + 10), MobiDisplay.Get(450 + 10));
			mobi.X = mobi.Y = MobiDisplay.Get(5);
			mobiFg = Pools.Shape.Create("afterfight_mobi_fg");
			mobiContainer.AddChild(mobi);
			mobiContainer.AddChild(mobiFg);

			opponentContainer = Pools.Container.Create();
			// The opponent's skin comes from the parameter's opponent description, so that
			// description must be set.
			opponent = new Face(param.OpponentDescription.MobiState.Skin, MobiDisplay.Get(300 + 10), MobiDisplay.Get(450 + 10));
			opponent.X = opponent.Y = MobiDisplay.Get(5);
			opponentFg = Pools.Shape.Create("afterfight_mobi_fg");
			opponentContainer.AddChild(opponent);
			opponentContainer.AddChild(opponentFg);
			
			// For tournament fights the hand gets no sprite asset and resultText stays null, which
			// is why resultText is null-checked below.
			resultHand = Pools.Shape.Create();

			if (uiParam.FightType != FightUIParam.FightTypes.TournamentFight)
			{
				if (uiParam.Fight.IsWon)
				{
					resultHand.SpriteAssetID = new SpriteAssetID("afterfight_winner_anim_hand", "afterfight");
					resultText = Pools.CenteredContent.Create("afterfight_winner_anim_text");
				}
				else
				{
					resultHand.SpriteAssetID = new SpriteAssetID("afterfight_looser_anim_hand", "afterfight");
					resultText = Pools.CenteredContent.Create("afterfight_looser_anim_text");
				}
			}

			// Start positions: the mobi at (-320, -400) and the opponent at the screen's right
			// edge, Y 500. Both tween over 0.4 s to Y -100, ending at X 0 and X 320.
			mobiContainer.X = MobiDisplay.Get(-320);
			mobiContainer.Y = MobiDisplay.Get(-400);
			opponentContainer.X = MainScene.WIDTH;
			opponentContainer.Y = MobiDisplay.Get(500);
			resultHand.X = MobiDisplay.Get(290);
			resultHand.Y = MobiDisplay.Get(-500);
			// The hand starts at zero height, 470 units above where it ends. After a 0.3 s delay
			// it grows to full height over 0.6 s and lands at Y -30 with a Back overshoot.
			resultHand.ScaleY = 0;
			if (resultText != null)
			{
				resultText.X = MobiDisplay.Get(290);
				resultText.Y = MobiDisplay.Get(200);
				resultText.Scale = 0;
				// The text starts at scale 0 and rotation -1500. From 0.6 s it grows to scale 2
				// while turning back to 0 over 0.6 s, then settles to scale 1 over 0.3 s.
				resultText.Rotation = -1500;
			}

			
			AddChild(mobiContainer);
			AddChild(opponentContainer);
			AddChild(resultHand);
			AddChild(resultText);

			Tween.Create(mobiContainer)
				.To(0.4f, TweenParams.Create()
					.PositionX(MobiDisplay.Get(0))
					.PositionY(MobiDisplay.Get(-100))
					.Easing(Quadratic.EaseOut));
			
			Tween.Create(opponentContainer)
				.To(0.4f, TweenParams.Create()
					.PositionX(MobiDisplay.Get(320))
					.PositionY(MobiDisplay.Get(-100))
					.Easing(Quadratic.EaseOut));

			Tween.Create(resultHand)
				.Delay(0.3f)
				.To(0.6f, TweenParams.Create()
					.PositionY(MobiDisplay.Get(-30))
					.ScaleY(1)
					.Easing(Back.EaseOut));
			
			if (resultText != null)
			{
				Tween.Create(resultText)
					.Delay(0.6f)
					.To(0.6f, TweenParams.Create()
						.Scale(2)
						.Rotation(0))
					.To(0.3f, TweenParams.Create()
						.Scale(1)
						.Easing(Back.EaseInOut));
			}
		}
	}
}
