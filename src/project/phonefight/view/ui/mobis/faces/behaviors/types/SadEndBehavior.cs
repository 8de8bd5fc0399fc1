/*
 * Builds a short closing sad expression for both eyes, the nose and the mouth, with no hair track,
 * all registered at construction. Each track repeats the first phase of the matching SadBehavior
 * track and then stops without returning to its start. The eyes end squashed at 564 with ScaleY
 * 0.94 and the Sad skin, the nose at 524, and the mouth at 364 with ScaleX 1.1. Read in sequence,
 * the eye and nose tracks end at about 0.90 after a Delay(0.07), and the mouth at about 0.86.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class SadEndBehavior : Behavior
    {
        /// <summary>
        /// Passes the name "sad_end" and the value 1 to the base Behavior. The tracks themselves
        /// add up to at most about 0.90.
        /// </summary>
        public SadEndBehavior() : base("sad_end", 1)
        {
            init();
        }

        private void init()
        {
            // Right eye: same opening as the sad right eye ("normal" at (463, 569), a blink closed
            // at 554, then reopening with the Sad skin at 564). It ends squashed at 564 and 0.94
            // and does not restore 569 or the "normal" skin.
            TweenModel model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))

             .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554)).ScaleY(1).OnComplete(new SkinCommand("closed")))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f).OnComplete(new SkinCommand(Sad)))
            .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(569)).ScaleY(1))
            .Delay(0.27f).To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f))
            .Delay(0.07f);
            AddTweenModel(AnchorId.EyeR, model);

            // The left eye mirrors the right at X 176, with its first squash at 563.9.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))
            .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554)).ScaleY(1).OnComplete(new SkinCommand("closed")))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f).OnComplete(new SkinCommand(Sad)))
            .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(569)).ScaleY(1))
            .Delay(0.27f).To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f))
            .Delay(0.07f);
            AddTweenModel(AnchorId.EyeL, model);

            // The nose pins (321, 530), dips to 525, returns to 530, then after 0.3 rises to 524
            // and stays there.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530)))
            .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(525)))
            .To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
            .Delay(0.3f).To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(524)))
            .Delay(0.07f);
            AddTweenModel(AnchorId.Nose, model);

            // The mouth starts closed at (318, 365), switches to the Sad skin at 364 and ends on
            // the 364, ScaleX 1.1 pose. It has no trailing Delay, so it stops about 0.04 before
            // the other tracks.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).OnComplete(new SkinCommand("closed")))

            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(317.8f)).PositionY(MobiDisplay.Get(370)).ScaleX(1.1f))
            .Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(364)).OnComplete(new SkinCommand(Sad)))
            .To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(372)).ScaleX(1))
            .Delay(0.27f).To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(364)).ScaleX(1.1f));
            AddTweenModel(AnchorId.Mouth, model);
        }
    }
}
