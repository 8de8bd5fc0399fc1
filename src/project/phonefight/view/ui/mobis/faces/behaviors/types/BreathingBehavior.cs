/*
 * Builds the "breathing" face animation, passing 4.0 to the base class. The constructor runs init,
 * which creates one TweenModel per anchor and registers it by AnchorId through AddTweenModel. Each
 * anchor moves away over 1.97 and back over 2.03, so each cycle totals 1.97 + 2.03 = 4.0, the same
 * value given to the base constructor. Every coordinate passes through MobiDisplay.Get before it
 * reaches the tween.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class BreathingBehavior : Behavior
    {
        /*******************
         ******* CONSTRUCTOR *******
         ********************/

        public BreathingBehavior() : base("breathing", 4.0f)
        {
            // init is private and is only called here, so each instance has all five tween models
            // registered once it is constructed.
            init();
        }

        /*********************
         ******* LIFECYCLE *******
         **********************/

        private void init()
        {
            // < ANCHOR::HAIR >
            TweenModel TWEEN_HAIR = TweenModel.Create()
                .To(1.97f, TweenParams.Create().RelativePositionY(MobiDisplay.Get(+2.5f)))
                .To(2.03f, TweenParams.Create().RelativePositionY(MobiDisplay.Get(-2.5f)));
            // The hair model has no starting Apply step, only relative Y offsets of +2.5 and then
            // -2.5, which are equal and opposite and sum to zero.
            AddTweenModel(AnchorId.Hair, TWEEN_HAIR);

            // < ANCHOR::EYE_R >
            TweenModel TWEEN_EYE_R = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463f)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
                .To(1.97f, TweenParams.Create().PositionY(MobiDisplay.Get(573f)))
                .To(2.03f, TweenParams.Create().PositionY(MobiDisplay.Get(569f)));
            // First the eye is placed at a fixed X and Y, and the Apply's OnComplete picks the
            // "normal" skin. Then Y drifts from 569 to 573 and back, a swing of 4 units.
            AddTweenModel(AnchorId.EyeR, TWEEN_EYE_R);

            // < ANCHOR::EYE_L >
            TweenModel TWEEN_EYE_L = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176f)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
                .To(1.97f, TweenParams.Create().PositionY(MobiDisplay.Get(573f)))
                .To(2.03f, TweenParams.Create().PositionY(MobiDisplay.Get(569f)));
            // The left eye uses the same Y path as the right eye and differs only in its X of 176.
            AddTweenModel(AnchorId.EyeL, TWEEN_EYE_L);

            // < ANCHOR::NOSE >
            TweenModel TWEEN_NOSE = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321f)).PositionY(MobiDisplay.Get(530f)))
                .To(1.97f, TweenParams.Create().PositionY(MobiDisplay.Get(537f)).Scale(1.07f))
                .To(2.03f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)).Scale(1f));
            // The nose is the only anchor here that scales. It grows to 1.07 while moving from 530
            // to 537, then returns to scale 1 as it moves back.
            AddTweenModel(AnchorId.Nose, TWEEN_NOSE);

            // < ANCHOR::MOUTH >
            TweenModel TWEEN_MOUTH = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318f)).PositionY(MobiDisplay.Get(365f)).OnComplete(new SkinCommand("closed")))
                .To(1.97f, TweenParams.Create().PositionY(MobiDisplay.Get(370f)))
                .To(2.03f, TweenParams.Create().PositionY(MobiDisplay.Get(365f)));
            // The mouth starts with the "closed" skin and moves from 365 to 370 and back.
            AddTweenModel(AnchorId.Mouth, TWEEN_MOUTH);
        }
    }
}
