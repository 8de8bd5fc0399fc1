/*
 * Builds a longer sad face animation as parallel tracks for the hair, both eyes, nose and mouth,
 * all registered at construction. Read in sequence, the tracks share three phases: a quick blink
 * or dip ending near 0.83 to 0.86, a hold of roughly 0.8, and a second move or blink finishing
 * around 2.12 to 2.13. A Delay(0.1) then pads each track to about 2.22 to 2.23. The eyes and mouth
 * switch to the skin named by Sad during the first blink; the eyes end on "normal" and the mouth
 * on "closed".
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class SadBehavior : Behavior
    {
        /// <summary>
        /// Passes the name "sad" and the value 2.3 to the base Behavior. The tracks below add up to
        /// about 2.23.
        /// </summary>
        public SadBehavior() : base("sad", 2.3f)
        {
            init();
        }

        private void init()
        {
            TweenModel model;
            // Relative hair offset, applied as -posY and +posY steps.
            float posY = 5;

            // The hair makes three -posY moves and two +posY moves, so it finishes one offset away
            // from its start, in step with the nose, which ends at 525 rather than 530. Delay(0.3)
            // and Delay(0.8) are the holds that line up with the eyes' pauses.
            model = TweenModel.Create()
            .To(0.13f, TweenParams.Create().RelativePositionY(-posY))
            .To(0.23f, TweenParams.Create().RelativePositionY(posY))

            .Delay(0.3f).To(0.17f, TweenParams.Create().RelativePositionY(-posY))
            .Delay(0.8f).To(0.33f, TweenParams.Create().RelativePositionY(posY))
            .To(0.17f, TweenParams.Create().RelativePositionY(-posY))
            .Delay(0.1f);
            AddTweenModel(AnchorId.Hair, model);

            // Right eye: pinned at (463, 569) with "normal", it squashes to 0.94 over 0.1. Three
            // instant steps 0.03 apart then close it at 554, settle it at 556 and reopen it at 564
            // with the Sad skin at about 0.19.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))

             .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554)).ScaleY(1).OnComplete(new SkinCommand("closed")))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f).OnComplete(new SkinCommand(Sad)))
            .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(569)).ScaleY(1))
            .Delay(0.27f).To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f))

            .Delay(0.8f).To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(568)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(558)).ScaleY(1).OnComplete(new SkinCommand("closed")))
            .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(563)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(573)).OnComplete(new SkinCommand("normal")))
            .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(569)))
            .Delay(0.1f);
            AddTweenModel(AnchorId.EyeR, model);

            // The left eye copies the right eye step for step, with X at 176 and the first squash
            // at 563.9 instead of 564.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))

            .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554)).ScaleY(1).OnComplete(new SkinCommand("closed")))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f).OnComplete(new SkinCommand(Sad)))
            .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(569)).ScaleY(1))
            .Delay(0.27f).To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f))
            .Delay(0.8f).To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(568)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(558)).ScaleY(1).OnComplete(new SkinCommand("closed")))
            .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(563)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(573)).OnComplete(new SkinCommand("normal")))
            .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(569)))
            .Delay(0.1f);
            AddTweenModel(AnchorId.EyeL, model);

            // The nose pins X 321 and Y 530, then follows the hair's timing with absolute Y
            // values, ending at 525.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530)))
            .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(525)))
            .To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
            .Delay(0.3f).To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(524)))

            .Delay(0.8f).To(0.33f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
            .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(525)))
            .Delay(0.1f);
            AddTweenModel(AnchorId.Nose, model);

            // The mouth starts closed at (318, 365), widens to ScaleX 1.1 while dropping to 370,
            // then switches to the Sad skin at 364. It alternates between 372 at ScaleX 1 and 364
            // at ScaleX 1.1 around the long hold. Its Delay(0.27) and Delay(0.77) keep those
            // phases within a few hundredths of the eyes'.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).OnComplete(new SkinCommand("closed")))

            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(317.8f)).PositionY(MobiDisplay.Get(370)).ScaleX(1.1f))
            .Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(364)).OnComplete(new SkinCommand(Sad)))
            .To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(372)).ScaleX(1))
            .Delay(0.27f).To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(364)).ScaleX(1.1f))
            .Delay(0.77f).To(0.3f, TweenParams.Create().PositionY(MobiDisplay.Get(372)).ScaleX(1))

            .Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(317.8f)).PositionY(MobiDisplay.Get(370)).ScaleX(1.1f).OnComplete(new SkinCommand("closed")))
            .To(0.17f, TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).ScaleX(1))
            .Delay(0.1f);
            AddTweenModel(AnchorId.Mouth, model);
        }
    }
}
