/*
 * Builds the full "smile2" face animation as one timed track each for both eyes, the nose and the
 * mouth. Each track is a fluent TweenModel chain of Delay, Apply (values set with no span
 * argument) and To (values tweened over its first argument). Every position literal goes through
 * MobiDisplay.Get, while scale and rotation values stay raw. Each track is the smile2_start track,
 * then a longer hold, then the smile2_end track, so a pose changed in either of those behaviors
 * has to be changed here as well to keep the three in step.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class Smile2Behavior : Behavior
    {
        public Smile2Behavior() : base("smile2", 1f)
        {
            // All tracks are built once, when the behavior is constructed, after the base
            // constructor has received "smile2" and 1f.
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
                .Delay(0.47f)
                .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(567.05f)))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(559.05f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
            ;
            // The EyeR chain opens and closes with the same Apply (463, 569, skin "normal"), so
            // the eye finishes in the pose it started from. In between it rises, then switches to
            // "closed" through a To whose span is zero. It then switches to "pain" at
            // 465.95/552.05 and holds for Delay(0.47) before sinking back. Up to the hold, the
            // arguments add up to 0.07 + 0.13 + 0.03 + 0 + 0.03 + 0.03 + 0.07 = 0.36, the same as
            // in the smile2_start eye track.
            AddTweenModel(AnchorId.EyeR, tweenModel);

            //EyeL
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))
                .Delay(0.07f)
                .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(562)))
                .Delay(0.03f)
                .To(0f,
                    TweenParams.Create().PositionY(MobiDisplay.Get(557.6f)).OnComplete(new SkinCommand("closed")))
                .Delay(0.03f)
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(175.95f)).PositionY(MobiDisplay.Get(557.05f)).OnComplete(new SkinCommand("pain")))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(561.05f)))
                .Delay(0.47f)
                .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(572.05f)))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(564.05f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))
            ;
            // EyeL repeats EyeR's timing step for step, so both eyes switch skins together. Only
            // the coordinates differ: its "pain" pose moves X by -0.05 instead of +2.95 and uses Y
            // 557.05 then 561.05 instead of 552.05 then 557.05.
            AddTweenModel(AnchorId.EyeL, tweenModel);

            //Nose
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530f)))
                .Delay(0.07f)
                .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(525f)))
                .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)))
                .Delay(0.47f)
                .To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(535f)))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)))
                .Delay(0.07f)
            ;
            // The nose changes no skin and keeps X at 321. It only bobs in Y through 525, 530 and
            // 535, ending on 530, its starting Y.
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
                .Delay(0.4f)
                .To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(349.4f)).ScaleX(1.1f).ScaleY(0.65f).Rotation(-3f))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(369f)).ScaleX(1.02f).ScaleY(1f).Rotation(0f).OnComplete(new SkinCommand("closed")))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(365f)).ScaleX(1f))
                .Delay(0.07f)
            ;
            // The mouth goes from "closed" to "happy" and back to "closed". The "happy" pose is
            // held for Delay(0.03) plus Delay(0.4) and keeps Rotation(-3) until the last Apply
            // sets rotation back to 0. That Apply sets no PositionX, only Y, scale and rotation.
            AddTweenModel(AnchorId.Mouth, tweenModel);

        }
    }
}
