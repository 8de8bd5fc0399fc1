/*
 * Builds the "attack" face behaviour from five tween chains: hair, right eye, left eye, nose and
 * mouth. Every chain except the hair's opens with an instant Apply to a known pose. The hair, eye
 * and nose chains share the same step lengths, so they hit each pose together. SkinCommands switch
 * the eyes to "anger" at the start and cycle the mouth through several skins.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types {
	public class AttackBehavior : Behavior {
		public AttackBehavior() : base(Attack, 1) {
			init();
		}
		
		private void init() {
			// The hair has no opening Apply, so it tweens from wherever its anchor already sits.
			// It uses the shared beat: 0.3 s move, 0.07 s wait, two 0.1 s moves, 0.13 s wait, 0.2
			// s settle. That totals 0.9 s if run one after another.
			TweenModel tm = TweenModel.Create().
							To(0.3f, TweenParams.Create().PositionY(MobiDisplay.Get(5))).
							Delay(0.07f).To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(-15))).
							To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(10))).
							Delay(0.13f).To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(5)));
			AddTweenModel(AnchorId.Hair, tm);
	
			// The right eye jerks up to 555 and tilts to 14 degrees, eases to 10 degrees, then
			// settles back to (462, 561) at 0 degrees.
			tm = TweenModel.Create().
						Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(462)).PositionY(MobiDisplay.Get(561)).OnComplete(new SkinCommand("anger"))).
						To(0.3f, TweenParams.Create().PositionY(MobiDisplay.Get(569))).
						Delay(0.07f).To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(457)).PositionY(MobiDisplay.Get(555)).ScaleX(1).ScaleY(1).Rotation(14)).
						To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(456.95f)).PositionY(MobiDisplay.Get(563.05f)).ScaleX(1).ScaleY(1).Rotation(10)).
						Delay(0.13f).To(0.2f, TweenParams.Create().PositionX(MobiDisplay.Get(462)).PositionY(MobiDisplay.Get(561)).ScaleX(1).ScaleY(1).Rotation(0));
			AddTweenModel(AnchorId.EyeR, tm);
			
			// This mirrors the right eye around the face. X moves outward from 176 to 181 instead
			// of inward, and the rotations are negated to -14 and -10 degrees.
			tm = TweenModel.Create().
						Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(560)).OnComplete(new SkinCommand("anger"))).
						To(0.3f, TweenParams.Create().PositionY(MobiDisplay.Get(569))).
						Delay(0.07f).To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(181)).PositionY(MobiDisplay.Get(555)).ScaleX(1).ScaleY(1).Rotation(-14)).
						To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(181.05f)).PositionY(MobiDisplay.Get(563)).ScaleX(1).ScaleY(1).Rotation(-10)).
						Delay(0.13f).To(0.2f, TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(560)).ScaleX(1).ScaleY(1).Rotation(0));
			AddTweenModel(AnchorId.EyeL, tm);

			// The nose follows the same beat with no skin change. It rises from 535 to 515 on the
			// jerk, then returns to 530.
			tm = TweenModel.Create().
						Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530))).
						To(0.3f, TweenParams.Create().PositionY(MobiDisplay.Get(535))).
						Delay(0.07f).To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(515))).
						To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(525))).
						Delay(0.13f).To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(530)));
			AddTweenModel(AnchorId.Nose, tm);
			
			// The mouth runs on its own steps but also totals 0.9 s. Its skin goes from sad to
			// "closed", then to "anger" with squash and stretch (ScaleY 0.75, then 1.1, then 0.8)
			// and a -3 degree tilt. It then resets to scale 1 and 0 degrees with the sad skin.
			tm = TweenModel.Create()
							.Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(369)).OnComplete(new SkinCommand(Behavior.Sad)))
							.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(384)))
							.Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(320.05f)).PositionY(MobiDisplay.Get(376.05f)).OnComplete(new SkinCommand("closed")))
							.To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(382.05f)))
							.Delay(0.07f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(314)).PositionY(MobiDisplay.Get(353)).ScaleX(1).ScaleY(1).Rotation(-3).OnComplete(new SkinCommand("anger")))
							.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(358)).ScaleX(1).ScaleY(0.75f).Rotation(-3))
							.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(355)).ScaleX(1.05f).ScaleY(1.1f).Rotation(-3))
							.Delay(0.13f).To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(365)).ScaleX(1.05f).ScaleY(0.8f).Rotation(-3))
							.Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(374)).ScaleX(1).ScaleY(1).Rotation(0).OnComplete(new SkinCommand(Behavior.Sad)))
							.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(369)));
			AddTweenModel(AnchorId.Mouth, tm);
		}
	}
}
