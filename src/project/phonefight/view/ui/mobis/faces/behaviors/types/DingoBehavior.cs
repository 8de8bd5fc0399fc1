/*
 * Builds the "dingo" face animation, passing 1.0 to the base class, as one TweenModel per anchor
 * registered through AddTweenModel. The eyes blink: they squash, switch to the "closed" skin, and
 * reopen with "normal". The mouth switches to the "happy" skin, tilts and bounces, then snaps back
 * to its starting pose. The time traced through Delay and To ends at 0.57 for hair, 0.72 for each
 * eye, 0.70 for the nose and 0.69 for the mouth.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class DingoBehavior : Behavior
    {
        /*******************
         ******* CONSTRUCTOR *******
         ********************/

        public DingoBehavior() : base("dingo", 1.0f)
        {
            init();
        }

        /*********************
         ******* LIFECYCLE *******
         **********************/

        private void init()
        {
            // < HAIR >
            TweenModel TWEEN_HAIR = TweenModel.Create()
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(-5f)))//0.10
                .Delay(0.1f).To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(5f)))//0.30
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(-5.0f)))//0.40
                .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(5f)));//0.57
            // These hair steps use absolute PositionY targets of -5 and +5 rather than relative
            // offsets. The trailing comments are running times, for example 0.10 + 0.1 delay +
            // 0.10 = 0.30.
            AddTweenModel(AnchorId.Hair, TWEEN_HAIR);

            // < EYES >
            TweenModel TWEEN_EYE_R = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463f)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.13f).To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(567f)))
                .Delay(0.13f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(564f)).ScaleY(0.94f))
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(546f)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                .Delay(0.10f)
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(551f)))
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
                .Delay(0.07f);
            // The right eye first dips to 567 and jumps back to 569. Its blink, a squash to ScaleY
            // 0.94 at 564 followed by 546 with "closed", therefore starts at 0.36, against 0.13
            // for the left eye. The trailing Delay(0.07) adds time only, bringing the total to
            // 0.72.
            AddTweenModel(AnchorId.EyeR, TWEEN_EYE_R);

            TweenModel TWEEN_EYE_L = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176f)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.13f).To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f))
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(546f)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                .Delay(0.13f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(551f)))
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(566.95f)))
                .Delay(0.20f);
            // The left eye ends by moving from 569 to 566.95 and then a Delay(0.20), totalling
            // 0.72 like the right eye. No step moves it back to 569.
            AddTweenModel(AnchorId.EyeL, TWEEN_EYE_L);

            // < NOSE >
            TweenModel TWEEN_NOSE = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321f)).PositionY(MobiDisplay.Get(530f)))
                .Delay(0.13f).To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(525f)))
                .Delay(0.10f).To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(525f)))
                .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)));
            // The nose dips from 530 to 525 twice, ending back at 530 after 0.70.
            AddTweenModel(AnchorId.Nose, TWEEN_NOSE);

            // < MOUTH >
            TweenModel TWEEN_MOUTH = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318f)).PositionY(MobiDisplay.Get(365f)).OnComplete(new SkinCommand("closed")))
                .Delay(0.13f).To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(360f)))
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(352.2f)).ScaleX(1f).ScaleY(1f).Rotation(-3f).OnComplete(new SkinCommand("happy")))
                .Delay(0.07f).To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(357.2f)))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(350.2f)))
                .To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(322f)).PositionY(MobiDisplay.Get(367.2f)).ScaleX(1.1f).ScaleY(0.7f).Rotation(0f))
                .Delay(0.03f).To(0.00f, TweenParams.Create().PositionX(MobiDisplay.Get(318f)).PositionY(MobiDisplay.Get(365f)).ScaleX(1f).ScaleY(1f).OnComplete(new SkinCommand("closed")));
            // The "happy" skin arrives with a -3 rotation, which the 0.13 squash step (ScaleX 1.1,
            // ScaleY 0.7) eases back to 0. A zero-duration To then snaps X, Y and scale to the
            // first Apply's 318 and 365 with "closed".
            AddTweenModel(AnchorId.Mouth, TWEEN_MOUTH);
        }
    }
}
