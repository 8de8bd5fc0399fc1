/*
 * Plays only the closing half of the smile2 animation, under the name "smile2_end". Each anchor's
 * chain opens with an Apply that sets the pose the smile2_start tracks finish in: eyes in "pain",
 * the mouth "happy" with Rotation(-3), and the nose at 530. It then runs the same closing steps
 * that end the smile2 tracks, with shorter holds, and returns every anchor to its resting
 * coordinates.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class Smile2EndBehavior : Behavior
    {
        public Smile2EndBehavior() : base("smile2_end", 1f)
        {
            init();
        }

        private void init()
        {
            //EyeR
            TweenModel tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(465.95f)).PositionY(MobiDisplay.Get(557.05f)).OnComplete(new SkinCommand("pain")))
                .Delay(0.07f)
                .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(567.05f)))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(559.05f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
            ;
            // The eye holds for only Delay(0.07), where smile2 holds for 0.47. It then takes 0.2 +
            // 0.07 + 0.03 = 0.3 to sink and reset to 463/569 with skin "normal".
            AddTweenModel(AnchorId.EyeR, tweenModel);

            //EyeL
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(175.95f)).PositionY(MobiDisplay.Get(561.05f)).OnComplete(new SkinCommand("pain")))
                .Delay(0.07f)
                .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(572.05f)))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(564.05f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
            ;
            // EyeL uses EyeR's timing, starting from its own "pain" pose at 175.95/561.05 and
            // ending at 176/569 in "normal".
            AddTweenModel(AnchorId.EyeL, tweenModel);

            //Nose
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530f)))
                .Delay(0.07f)
                .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(535f)))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)))
                .Delay(0.07f)
            ;
            // The nose dips to 535 and returns to 530. Its closing Delay(0.07) matches the
            // trailing delay of the mouth track.
            AddTweenModel(AnchorId.Nose, tweenModel);

            //Mouth
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(338.2f)).ScaleX(1f).ScaleY(1f).Rotation(-3f).OnComplete(new SkinCommand("happy")))
                .To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(349.4f)).ScaleX(1.1f).ScaleY(0.65f).Rotation(-3f))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(369f)).ScaleX(1.02f).ScaleY(1f).Rotation(0f).OnComplete(new SkinCommand("closed")))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(365f)).ScaleX(1f))
                .Delay(0.07f)
            ;
            // The mouth starts tweening straight after its opening Apply, with no hold. The last
            // Apply jumps to Y 369 with skin "closed", and the 0.07 To brings it back to 365, the
            // Y the start track opens with.
            AddTweenModel(AnchorId.Mouth, tweenModel);

        }
    }
}
