/*
 * Awards a skill's gain once per frequency period while a launcher's countdown runs. Init catches
 * up from the launch date, resuming from a perform count stored in MobiState so restarts don't
 * replay awards. It then rechecks from the frame loop every 5 seconds at most. When the countdown
 * ends, a final catch-up runs, the stored count resets, and ON_DESTROY is dispatched.
 */
using System;
using System.Diagnostics;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.common.categories;
using com.nordevo.project.phonefight.model.common.identify;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.model.skills {
	public class SkillRunning : NotifDispatcher, IDestroyable {

		public const string ON_DESTROY = "ON_SKILL_DESTROY";

		private ISkillLauncher launcher;
		private string runningSkillId;
		private SkillDto skill;
		private int performCount;
		private int nextCalcMinToElapse;
		private bool isDestroyed;

		private BasicCountdown cd;
		private Stopwatch watch;

		public SkillRunning(string id, SkillDto skill, ISkillLauncher skillLauncher) {
			this.runningSkillId = id;
			this.skill = skill;
			this.Init(skillLauncher);
		}

		public void Init(ISkillLauncher skillLauncher) {
			// Clears any earlier countdown, stopwatch and frame listener, so calling Init again
			// does not double them.
			destroyElements();

			this.launcher = skillLauncher;


			performCount = mobiState.GetRunningSkillPerformCounts(RunningSkillId);

			cd = new BasicCountdown(
				launcher.SkillLaunchDate,
				launcher.SkillRunDuration
			);
			cd.AddNotifListener(Notif.COMPLETE, onEndCountdown);

			watch = new Stopwatch();

			performCalc();

			// An already finished run is destroyed before it registers for frames.
			if (checkDestroy()) {
				return;
			}

			framer.AddEnterFrameListener(onEnterFrame);

		}

		public bool IsDestroyed {
			get { 
				return isDestroyed;
			}
		}
		public string RunningSkillId {
			get {
				return runningSkillId;
			}
		}
		private EnterFrameManager framer {
			get {
				return MainScene.Scene.Framer;
			}
		}
		private MobiState mobiState {
			get {
				return MainScene.Scene.MobiManager.MobiState;
			}
		}
		private GainsFieldManager gainsField {
			get {
				return MainScene.Scene.GainsFieldManager;
			}
		}

		private void onEnterFrame(Notif n) {
			if (watch.Elapsed.TotalSeconds < 5) {
				return;
			}

			performCalc();
		}

		private void performCalc() {
			DebugMM.BEN.LogWarning("START PERFOMR CALC SKILL '" + RunningSkillId + "'");
			watch.Reset();
			watch.Start();
			// 47 minutes at a 10-minute frequency rounds to 5 periods, so with performCount 3,
			// play runs twice.
			int nbMinToElapse = (int) System.Math.Round(cd.GetElapsedTime().TotalMinutes / skill.FrequencyInMinutes);
			for (int i = performCount; i < nbMinToElapse; i++) {
				play();
			}

			DebugMM.BEN.LogWarning("END PERFOMR CALC SKILL '" + RunningSkillId + "'");
		}

		private void play() {
			int tryLuck = mobiState.TryLuck;
			// The gain is awarded only when the luck roll reaches the rarity score. The count
			// still advances either way.
			if (tryLuck >= skill.RarityScore) {
				GainLoss gain = (GainLoss) skill.Gain.Clone();
				if (this.skill.GainValue != null) {
					gain.GainValue = this.skill.GainValue;
				}
				CollectableGain collectableGain = new CollectableGain();
				collectableGain.Gain = gain;
				collectableGain.SourceLabel = launcher.SkillGainSourceLabel;
				if (launcher is CareActionRunning) {
					collectableGain.SourcePicto = MainScene.Scene.AssetsManagerMediator.GetAvailableSpriteAssetIdForCareActionMini(
						(launcher as  CareActionRunning).CareActionDto
					);
				}
				else {
					collectableGain.SourcePicto = launcher.SkillGainSourcePictoId;
				}
				collectableGain.CumulId = runningSkillId;
				gainsField.StackGain(collectableGain);
			}

			performCount++;
			// Persisting after each play lets a later Init resume from here.
			mobiState.SetRunningSkillPerformCounts(RunningSkillId, performCount);
		}

		private void onEndCountdown(Notif n) {
			checkDestroy();
		}

		private bool checkDestroy() {
			// Only a remaining time of exactly zero counts as finished.
			if (cd.GetRemaingTime() != TimeSpan.Zero) {
				return false;
			}

			performCalc();

			// Resets the stored count, so a later run with this id starts from zero.
			mobiState.SetRunningSkillPerformCounts(RunningSkillId, 0);
			Destroy();

			return true;
		}

		private void destroyElements() {
			if (watch != null) {
				watch.Stop();
				watch = null;
			}
			framer.RemoveEnterFrameListener(onEnterFrame);

			if (cd != null) {
				cd.RemoveNotifListener(Notif.COMPLETE, onEndCountdown);
				cd.Destroy();
			}
		}

		override public void Destroy() {
			destroyElements();

			isDestroyed = true;

			// Dispatched before listeners are removed, so they still receive it.
			this.DispatchNotif(new Notif(ON_DESTROY));
			this.RemoveAllNotif();

			base.Destroy();
		}
	}
}
