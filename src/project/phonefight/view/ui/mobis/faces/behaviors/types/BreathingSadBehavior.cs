/*
 * Builds the "breathing_sad" face animation, passing 4.0 to the base class. The constructor runs
 * init, which creates one TweenModel per anchor and registers it by AnchorId through
 * AddTweenModel. Each anchor moves away over 1.97 and back over 2.03, 4.0 in total. Compared with
 * BreathingBehavior, the hair swing is twice as large, the nose moves without scaling, and the
 * mouth skin is Sad instead of "closed".
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class BreathingSadBehavior : Behavior
    {
        /*******************
         ******* CONSTRUCTOR *******
         ********************/

        public BreathingSadBehavior() : base("breathing_sad", 4.0f)
        {
            // init is private and only called here, so the five tween models are registered once
            // the constructor finishes.
            init();
        }

        /*********************
         ******* LIFECYCLE *******
         **********************/

        private void init()
        {
            // < ANCHOR::HAIR >
            TweenModel TWEEN_HAIR = TweenModel.Create()
                .To(1.97f, TweenParams.Create().RelativePositionY(MobiDisplay.Get(+5.0f)))
                .To(2.03f, TweenParams.Create().RelativePositionY(MobiDisplay.Get(-5.0f)));
            // The relative offsets of +5 and -5 sum to zero, double the 2.5 used by the plain
            // breathing hair.
            AddTweenModel(AnchorId.Hair, TWEEN_HAIR);

            // < ANCHOR::EYE_R >
            TweenModel TWEEN_EYE_R = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463f)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
                .To(1.97f, TweenParams.Create().PositionY(MobiDisplay.Get(573f)))
                .To(2.03f, TweenParams.Create().PositionY(MobiDisplay.Get(569f)));
            // The eyes follow the same 569 to 573 path as in BreathingBehavior, using the "normal"
            // skin.
            AddTweenModel(AnchorId.EyeR, TWEEN_EYE_R);

            // < ANCHOR::EYE_L >
            TweenModel TWEEN_EYE_L = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176f)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
                .To(1.97f, TweenParams.Create().PositionY(MobiDisplay.Get(573f)))
                .To(2.03f, TweenParams.Create().PositionY(MobiDisplay.Get(569f)));
            AddTweenModel(AnchorId.EyeL, TWEEN_EYE_L);

            // < ANCHOR::NOSE >
            TweenModel TWEEN_NOSE = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321f)).PositionY(MobiDisplay.Get(530f)))
                .To(1.97f, TweenParams.Create().PositionY(MobiDisplay.Get(535f)))
                .To(2.03f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)));
            // The nose moves only 5 units, from 530 to 535, and never changes scale.
            AddTweenModel(AnchorId.Nose, TWEEN_NOSE);

            // < ANCHOR::MOUTH >
            TweenModel TWEEN_MOUTH = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318f)).PositionY(MobiDisplay.Get(365f)).OnComplete(new SkinCommand(Sad)))
                .To(1.97f, TweenParams.Create().PositionY(MobiDisplay.Get(370f)))
                .To(2.03f, TweenParams.Create().PositionY(MobiDisplay.Get(365f)));
            // The mouth's first Apply passes Sad as the skin rather than a string literal. The
            // mouth then moves 5 units, from 365 to 370, and back.
            AddTweenModel(AnchorId.Mouth, TWEEN_MOUTH);
        }
    }
}
