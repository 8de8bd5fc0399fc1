/*
 * Plays the gain animation for the first gain in a notif: a particle burst on the tutorial UI that
 * flies toward a position chosen by the gain's target property, plus a matching sound. The
 * tutorial UI is looked up from the states manager on each use, and nothing is shown when it is
 * absent.
 */
namespace com.nordevo.project.phonefight.controller.command.gainloss
{
	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.fw.unity.view.display;
	using com.nordevo.fw.unity.view.display.particles;
	using com.nordevo.project.phonefight.model.gainandloss;
	using com.nordevo.project.phonefight.notif;
	using com.nordevo.project.phonefight.utils;
	using com.nordevo.project.phonefight.view.ui.mainface.profits;
	using com.nordevo.project.phonefight.view.ui.tuto;

	using UnityEngine;

	public class CmdAnimGain : Command
	{
		public override bool Execute(Notif n) {
			if(!(n is GainLossNotif)) return false;
			if(ui == null) return false;

			// The notif must pass the GainLossNotif check above and also cast to
			// GainLossAnimNotif, which supplies the start position; only the first gain is
			// animated.
			GainLossAnimNotif notif = n as GainLossAnimNotif;
			if(notif == null || notif.Gains == null || notif.Gains[0] == null) return false;

			GainLoss gain = notif.Gains[0];
			// One particle per unit gained, capped at 20: a gain of 7 gives 7 particles, a gain of
			// 150 gives 20, and a gain of 0 stops here with no animation.
			int nbParts = Mathf.Min(gain.GainValueToInt, 20);
			if(nbParts == 0) return false;

			ParticulesEmitter particles = new ParticulesEmitter(gain.SpriteAssetIdMedium.AssetID, nbParts);
			particles.AutoDestroy = true;
			particles.AddSpriteId(gain.SpriteAssetIdMedium.SpriteID);
			particles.X = notif.PosX;
			particles.Y = notif.PosY;
			
			ui.AddChild(particles);
			
			switch(gain.TargetPropId) 
			{
				case "state.WeakCurrency":
					// The behavior gets the horizontal distance from the emitter to the target,
					// which is the value from MobiDisplay.Get minus the emitter's X.
					particles.Start(new ProfitParticulesBehavior(MobiDisplay.Get(370) - particles.X));
					MainScene.Scene.SoundManager.PlayFX("sound_fx_gain_coin");
				break;
				
				case "state.StrongCurrency":
					particles.Start(new ProfitParticulesBehavior(MobiDisplay.Get(440) - particles.X));
					MainScene.Scene.SoundManager.PlayFX("sound_fx_gain_sim");
				break;
				
				case "state.ActionNRJ":
					particles.Start(new ProfitParticulesBehavior(MobiDisplay.Get(530) - particles.X));
					MainScene.Scene.SoundManager.PlayFX("sound_fx_gain_nrj");
				break;
				
				case "state.LotteryTickets":
					particles.Start(new ProfitParticulesBehavior(MobiDisplay.Get(60) - particles.X));
					MainScene.Scene.SoundManager.PlayFX("sound_fx_gain");
				break;
				
				case "state.XP":
					particles.Start(new ProfitParticulesBehavior(MobiDisplay.Get(60) - particles.X));
					MainScene.Scene.SoundManager.PlayFX("sound_fx_gain");
				break;
				
				case "state.SkillPoints":
					particles.Start(new ProfitParticulesBehavior(MobiDisplay.Get(60) - particles.X));
					MainScene.Scene.SoundManager.PlayFX("sound_fx_gain");
				break;

				// Any other target property uses the behavior's default constructor and the
				// generic gain sound.
				default:
					particles.Start(new ProfitParticulesBehavior());
					MainScene.Scene.SoundManager.PlayFX("sound_fx_gain");
				break;
			}

			// base.Execute runs only after the animation has started, so every early return skips
			// it.
			base.Execute(n);
			return true;
		}

		private TutoUI ui {get{
			UI ui = MainScene.Scene.StatesManager.GetUI("uiTuto");
			if(ui != null) return ui as TutoUI;
			return null;
		}}
	}
}
