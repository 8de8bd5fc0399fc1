/*
 * Builds a laughing face animation as five parallel keyframe tracks: hair, right eye, left eye,
 * nose and mouth. All of them are built once, when the behavior is constructed. Each track is a
 * fluent TweenModel chain of Delay, To (animated over a duration) and Apply (no duration) steps,
 * and some steps fire a SkinCommand on completion to switch that part's skin. Read as back-to-back
 * steps, every track spans about 1.05 to 1.06, so the parts move in step. The hair, eyes and mouth
 * end on the pose they start from.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class LaughBehavior : Behavior
    {
        /// <summary>
        /// Passes the name "laugh" and the value 1 to the base Behavior, then builds every track,
        /// so the tracks exist as soon as the object does.
        /// </summary>
        public LaughBehavior() : base("laugh", 1)
        {
            init();
        }

        /// <summary>
        /// Registers one TweenModel per anchor through AddTweenModel, reusing the single model
        /// variable once the previous chain has been handed over.
        /// </summary>
        private void init()
        {
            TweenModel model;
            // Bounce size for the hair, used only through RelativePositionY, so the hair moves by
            // this amount from where it is rather than to a fixed spot.
            float posY = MobiDisplay.Get(5);

            // Hair bobs with four -posY and four +posY relative steps in alternation, so the net
            // offset is zero and it ends where it began. Timing: a 0.07 delay, durations
            // 0.1+0.17+0.13+0.1+0.1+0.13+0.13, a 0.03 pause and a final 0.1 give 1.06, the same
            // beats the nose track uses.
            model = TweenModel.Create().Delay(0.07f)
            .To(0.1f, TweenParams.Create().RelativePositionY(-posY))
            .To(0.17f, TweenParams.Create().RelativePositionY(posY))
            .To(0.13f, TweenParams.Create().RelativePositionY(-posY))
            .To(0.1f, TweenParams.Create().RelativePositionY(posY))
            .To(0.1f, TweenParams.Create().RelativePositionY(-posY))
            .To(0.13f, TweenParams.Create().RelativePositionY(posY))
            .To(0.13f, TweenParams.Create().RelativePositionY(-posY))
            .Delay(0.03f).To(0.1f, TweenParams.Create().RelativePositionY(posY));
            AddTweenModel(AnchorId.Hair, model);

            // Right eye: the Delay(0) Apply pins the eye to (463, 569) and sets the "normal" skin
            // at once, so the track starts from a fixed position and skin.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))

            .Delay(0.07f).To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(549)).ScaleY(1).OnComplete(new SkinCommand("closed")))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(559)).OnComplete(new SkinCommand("pain")))
            .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(564)))
            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(462.95f)).PositionY(MobiDisplay.Get(556.95f)).ScaleX(1).ScaleY(1).Rotation(2))
            .To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(564)).ScaleX(1).ScaleY(1).Rotation(0))
            .To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(462.95f)).PositionY(MobiDisplay.Get(558.95f)).ScaleX(1).ScaleY(1).Rotation(2))
            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(564)).ScaleX(1).ScaleY(1).Rotation(0))
            .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(559)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554)).OnComplete(new SkinCommand("closed")))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.94f).OnComplete(new SkinCommand("normal")))
            .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(569)).ScaleY(1));
            AddTweenModel(AnchorId.EyeR, model);

            // The left eye repeats the right eye's timing and skin changes with X at 176 instead
            // of 463 and squash targets of 563.9 instead of 564. Its X nudge (+0.05) and rotation
            // (-2) are mirrored, so the two eyes tilt in opposite directions.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))

            .Delay(0.07f).To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(549)).ScaleY(1).OnComplete(new SkinCommand("closed")))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(559)).OnComplete(new SkinCommand("pain")))
            .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(564)))
            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(176.05f)).PositionY(MobiDisplay.Get(557.05f)).ScaleX(1).ScaleY(1).Rotation(-2))
            .To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(564)).ScaleX(1).ScaleY(1).Rotation(0))
            .To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(176.05f)).PositionY(MobiDisplay.Get(559.05f)).ScaleX(1).ScaleY(1).Rotation(-2))
            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(564)).ScaleX(1).ScaleY(1).Rotation(0))
            .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(559)))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554)).OnComplete(new SkinCommand("closed")))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f).OnComplete(new SkinCommand("normal")))
            .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(569)).ScaleY(1));
            AddTweenModel(AnchorId.EyeL, model);

            // The nose follows the hair's timing exactly, but with absolute Y targets between 524
            // and 530 instead of relative offsets. Unlike the eyes and mouth, it sets no starting
            // pose.
            model = TweenModel.Create()
            .Delay(0.07f).To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(525)))
            .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
            .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(524)))
            .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
            .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(525)))
            .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
            .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(525)))
            .Delay(0.03f).To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(530)));
            AddTweenModel(AnchorId.Nose, model);


            // The mouth starts at (318, 365) with the "closed" skin and widens slightly to ScaleX
            // 1.02. At about 0.20 it switches to the skin given by Laugh while flattening to
            // ScaleX 1.1 and ScaleY 0.7 and tilting to -3.
            model = TweenModel.Create()
            .Delay(0).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).OnComplete(new SkinCommand("closed")))

            .Delay(0.07f).To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(317.95f)).PositionY(MobiDisplay.Get(359.4f)).ScaleX(1.02f))
            .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(357)).ScaleX(1.1f).ScaleY(0.7f).Rotation(-3).OnComplete(new SkinCommand(Laugh)))
            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(307.95f)).PositionY(MobiDisplay.Get(367)).ScaleX(1.05f).ScaleY(0.9f).Rotation(-6))
            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(321.95f)).PositionY(MobiDisplay.Get(357)).ScaleX(1).ScaleY(1).Rotation(2))
            .To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(334.95f)).PositionY(MobiDisplay.Get(369)).ScaleX(1.1f).ScaleY(0.9f).Rotation(6))
            .To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(321.95f)).PositionY(MobiDisplay.Get(357)).ScaleX(1).ScaleY(1.05f).Rotation(-2))
            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(372)).ScaleX(1.1f).ScaleY(0.65f).Rotation(2))
            .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(352)).ScaleX(1.05f).ScaleY(0.7f).Rotation(0))
            .Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(317.95f)).PositionY(MobiDisplay.Get(357.4f)).ScaleY(1).OnComplete(new SkinCommand("closed")))
            .To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).ScaleX(1));
            AddTweenModel(AnchorId.Mouth, model);
        }
    }
}
