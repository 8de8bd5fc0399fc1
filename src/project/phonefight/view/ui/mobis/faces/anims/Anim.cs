/*
 * Base for timed face anims. Play, Hide and updateDuration are empty hooks for subclasses, and
 * setting Delay calls updateDuration so that Duration can be recomputed. addSoundFX schedules a
 * sound on the anim's own tweens, and MovieClipAnim plays the clip held in mc.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons;
using UnityEngine;
using com.nordevo.project.phonefight.tween.commands;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims
{
	public class Anim : Container
	{
		protected float delay = 0.0f;
		public float Duration = 0.0f;

		public Anim() : base()
		{
		}

		protected virtual void updateDuration()
		{
		}

		#region Play / Hide

		public virtual void Play()
		{
		}

		public virtual void Hide()
		{
		}

		#endregion		   

		#region Getters / Setters

		public virtual float Delay
		{
			get { return delay; }
			// Any change of delay triggers updateDuration, so subclasses can keep Duration
			// consistent with the delay.
			set { 
				delay = value;
				updateDuration();
			}
		}

		#endregion

		#region Fans

		protected void addSoundFX(string soundId, float delay)
		{
			// A zero-length tween after the given delay, whose completion plays the sound with
			// that id.
			Tween.Create(this).Delay(delay).To(0.0f, TweenParams.Create().OnComplete(new CmdTweenPlaySoundFX(soundId)));
		}

		#endregion
	}

	public class MovieClipAnim : Anim
	{
		protected MovieClip mc;

		public MovieClipAnim() : base()
		{
		}

		public override void Play()
		{
			// mc must be assigned by a subclass before Play is called.
			mc.Play();
		}
	}
}
