/*
 * Plays the opening half of smile2, under the name "smile2_start". Each anchor moves from its
 * resting pose into the smile and stops there, with no return step. The eyes end in skin "pain",
 * the mouth in "happy" with Rotation(-3), and the nose back at 530. smile2_end opens with exactly
 * these poses, so running this behavior and then smile2_end gives the same sequence of poses as
 * smile2, with shorter holds.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class Smile2StartBehavior : Behavior
    {
        public Smile2StartBehavior() : base("smile2_start", 1f)
        {
            init();
        }

        private void init()
        {
            //EyeR
            TweenModel tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.07f)
                .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(562f)))
                .Delay(0.03f)
                .To(0f,
                    TweenParams.Create().PositionY(MobiDisplay.Get(557.6f)).OnComplete(new SkinCommand("closed")))
                .Delay(0.03f)
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(465.95f)).PositionY(MobiDisplay.Get(552.05f)).OnComplete(new SkinCommand("pain")))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(557.05f)))
            ;
            // The EyeR track ends on the To that reaches 557.05, leaving the eye in "pain" at
            // 465.95/557.05. Its arguments add up to 0.36.
            AddTweenModel(AnchorId.EyeR, tweenModel);

            //EyeL
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))
                .Delay(0.07f)
                .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(562f)))
                .Delay(0.03f)
                .To(0f,
                    TweenParams.Create().PositionY(MobiDisplay.Get(557.6f)).OnComplete(new SkinCommand("closed")))
                .Delay(0.03f)
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(175.95f)).PositionY(MobiDisplay.Get(557.05f)).OnComplete(new SkinCommand("pain")))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(561.05f)))
            ;
            // EyeL follows the same steps and timing and ends in "pain" at 175.95/561.05, the pose
            // smile2_end's EyeL track opens with.
            AddTweenModel(AnchorId.EyeL, tweenModel);

            //Nose
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530f)))
                .Delay(0.07f)
                .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(525f)))
                .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)))
            ;
            // The nose rises 5 units to 525 and comes back to 530 over 0.13 + 0.17, so it ends
            // where it started.
            AddTweenModel(AnchorId.Nose, tweenModel);

            //Mouth
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).OnComplete(new SkinCommand("closed")))
                .Delay(0.07f)
                .To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(317.95f)).PositionY(MobiDisplay.Get(359.4f)).ScaleX(1.02f))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(342.4f)).ScaleX(1.1f).ScaleY(0.7f).Rotation(-3f).OnComplete(new SkinCommand("happy")))
                .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(338.2f)).ScaleX(1f).ScaleY(1f).Rotation(-3f))
                .Delay(0.03f)
            ;
            // The mouth reaches 338.2 at scale 1, still rotated -3 in "happy", then waits a
            // trailing Delay(0.03). smile2_end's mouth opens with this exact pose.
            AddTweenModel(AnchorId.Mouth, tweenModel);

        }
    }
}
