/*
 * Pulsing focus highlight for tutorials. SetTutoComponentParam moves the whole component to the
 * parameter's target point, sets its scale and starts Animate. The last step of Animate calls
 * Animate again through a tween command, so the pulse repeats until Destroy kills its tweens.
 */
using UnityEngine;

using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;

using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.tuto
{
	public class TutoFocusComponent : TutoComponent
	{
		protected CenteredContent focus;

		protected TutoFocusParam param;

		public TutoFocusComponent () : base ()
		{
			focus = Pools.CenteredContent.Create ("shared_tuto_focus");
			AddChild (focus);
		}

		/// <summary>
		/// One 0.7 s pulse of the sprite relative to param.Scale: alpha .2 at 1.5×, then alpha 1 at
		/// 0.8× in 0.2 s, a 0.1 s delay, and back in 0.4 s. It reads param, so
		/// SetTutoComponentParam must run first.
		/// </summary>
		public void Animate ()
		{
			Tween.Create (focus)
				.Apply (
					TweenParams.Create ()
						.Alpha (.2f)
						.Scale (1.5f * param.Scale)
				)
				.To (0.2f, TweenParams.Create ().Alpha (1f).Scale (.8f * param.Scale))
				.Delay (0.1f)
				.To (0.4f, 
					TweenParams.Create ()
						.Alpha (.2f)
						.Scale (1.5f * param.Scale)
						.OnComplete (new TutoFocusComponentAnimateEnd (this))
				);
		}

		public override void SetTutoComponentParam (TutoComponentParam p)
		{
			if (!(p is TutoFocusParam)) return;
			param = p as TutoFocusParam;
			X = param.TargetX;
			Y = param.TargetY;
			Scale = param.Scale;
			Animate ();
		}

		public override void Destroy ()
		{
			if (focus != null) {
				Tween.KillTweensOf (focus);
				focus.Destroy ();
			}
			base.Destroy ();
		}
	}

	public class TutoFocusComponentAnimateEnd : com.nordevo.fw.unity.tween.TweenCommand
	{
		private TutoFocusComponent comp;

		public TutoFocusComponentAnimateEnd(TutoFocusComponent c)
		{
			comp = c;
		}

		public override void Execute()
		{
			comp.Animate();
		}

		public override void Dispose()
		{
		}
	}
}
