/*
 * Builds the "angry" face behaviour from four tween chains, one per anchor: the right eye, the
 * left eye, the nose and the mouth. Each chain starts with an instant Apply that sets a known
 * pose, then mixes waits (Delay), instant snaps (Apply) and timed moves (To). SkinCommands hung on
 * some steps switch each part's feeling skin at that point.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types {
	public class AngryBehavior : Behavior {
		public AngryBehavior() : base(Angry, 1) {
			init();
		}
		
		private void init() {
			// The right eye starts at (463, 569) with the "normal" skin and squashes to ScaleY
			// 0.94 over 0.07 s. After 0.03 s it snaps up to 554 and switches to "closed", which
			// makes a blink. After another 0.07 s it takes the "anger" skin. Two slow bobs follow.
			// The chain ends with the same closed-then-normal blink in reverse. X also drifts from
			// 463 to 462.5 and 462, then back again.
			TweenModel tm = TweenModel.Create().
							Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal"))).
							To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f)).
							Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554)).ScaleY(1).OnComplete(new SkinCommand("closed"))).
							Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556))).
							Delay(0.07f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(462.5f)).PositionY(MobiDisplay.Get(560.95f)).ScaleY(0.9f).OnComplete(new SkinCommand("anger"))).
							To(0.07f, TweenParams.Create().PositionX(MobiDisplay.Get(462)).PositionY(MobiDisplay.Get(569)).ScaleY(1)).
							Delay(0.17f).To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(561))).
							Delay(0.3f).To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(557.95f)).ScaleY(0.95f)).To(0.27f, TweenParams.Create().PositionY(MobiDisplay.Get(561)).ScaleY(1)).
							Delay(0.53f).To(0.07f, TweenParams.Create().PositionX(MobiDisplay.Get(462.5f)).PositionY(MobiDisplay.Get(560.95f)).ScaleY(0.9f)).
							Delay(0.07f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(556)).ScaleY(1).OnComplete(new SkinCommand("closed"))).
							Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554))).
							Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f).OnComplete(new SkinCommand("normal"))).
							To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(569)).ScaleY(1));
			AddTweenModel(AnchorId.EyeR, tm);
			
			// Same timing and skin sequence as the right eye, so both eyes blink and turn angry
			// together. It starts at X 176, only Y and ScaleY change afterwards, and its Y values
			// sit slightly lower than the right eye's.
			tm = TweenModel.Create().
				Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal"))).
				To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f)).
				Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554)).ScaleY(1).OnComplete(new SkinCommand("closed"))).
				Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556))).
				Delay(0.07f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(561.95f)).ScaleY(0.9f).OnComplete(new SkinCommand("anger"))).
				To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(569)).ScaleY(1)).
				Delay(0.17f).To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(560))).
				Delay(0.3f).To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(556.95f)).ScaleY(0.95f)).To(0.27f, TweenParams.Create().PositionY(MobiDisplay.Get(560)).ScaleY(1)).
				Delay(0.53f).To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(561.95f)).ScaleY(0.9f)).
				Delay(0.07f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556)).ScaleY(1).OnComplete(new SkinCommand("closed"))).
				Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554))).
				Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f).OnComplete(new SkinCommand("normal"))).
				To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(569)).ScaleY(1));
			AddTweenModel(AnchorId.EyeL, tm);

			// The nose has no skin changes. It dips between 529 and 518 on the same 0.17, 0.13,
			// 0.3/0.23/0.27 and 0.53 beats as the eyes, so the whole face bobs together.
			tm = TweenModel.Create().
				Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(322)).PositionY(MobiDisplay.Get(529))).
				To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(524))).
				To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(529))).
				Delay(0.17f).To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(524))).
				Delay(0.3f).To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(518))).
				To(0.27f, TweenParams.Create().PositionY(MobiDisplay.Get(524))).
				Delay(0.53f).To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(519))).
				To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(529)));
			AddTweenModel(AnchorId.Nose, tm);
			
			// The mouth goes from "closed" to Behavior.Sad's id after 0.1 s and 0.03 s. It widens
			// to ScaleX 1.05 at the lowest point (372), then reverses back to "closed" at the end.
			tm = TweenModel.Create()
				.Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).OnComplete(new SkinCommand("closed")))
				.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(362)))
				.Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(359)).OnComplete(new SkinCommand(Behavior.Sad)))
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(364)))
				.Delay(0.17f).To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(369)))
				.Delay(0.3f).To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(372)).ScaleX(1.05f))
				.To(0.27f, TweenParams.Create().PositionY(MobiDisplay.Get(369)).ScaleX(1))
				.Delay(0.53f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(364)))
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(359)))
				.Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(362)).OnComplete(new SkinCommand("closed")))
				.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(365)));
			AddTweenModel(AnchorId.Mouth, tm);
		}
	}
}
