/*
 * Builds the "wink" face animation. Hair, both eyes, nose and mouth each run three beats, with a
 * long Delay(0.8) after the first beat and a short Delay(0.13) after the second. An eye beat is a
 * blink made of short Apply steps that switch the skin to "closed" and back to "normal"; every
 * other anchor bobs in Y over two 0.1 To steps per beat. Beat lengths stay close across tracks
 * (0.2 for hair, nose and mouth, 0.07 + 4 × 0.03 = 0.19 for the eyes), which keeps the blinks
 * lined up with the bobs.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class WinkBehavior : Behavior
    {
        public WinkBehavior() : base("wink", 1f)
        {
            init();
        }

        private void init()
        {
            //Hair
            TweenModel tweenModel;
            // The offset goes through MobiDisplay.Get once and is reused with both signs, so each
            // pair moves the hair by -offset and then +offset and the hair ends where it started.
            float hairOffset = MobiDisplay.Get(5f);
            // The hair track uses only RelativePositionY and has no Apply, so it moves from
            // wherever the hair currently is rather than from fixed coordinates like the other
            // anchors.
            tweenModel = TweenModel.Create()
                .Delay(0)
                .To(0.1f, TweenParams.Create().RelativePositionY(-hairOffset))
                .To(0.1f, TweenParams.Create().RelativePositionY(hairOffset))
                .Delay(0.8F)
                .To(0.1f, TweenParams.Create().RelativePositionY(-hairOffset))
                .To(0.1f, TweenParams.Create().RelativePositionY(hairOffset))
                .Delay(0.13f)
                .To(0.1f, TweenParams.Create().RelativePositionY(-hairOffset))
                .To(0.1f, TweenParams.Create().RelativePositionY(hairOffset))
           ;

            AddTweenModel(AnchorId.Hair, tweenModel);

            //EyeR
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(564f)).ScaleY(0.94f))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554f)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
                .Delay(0.8F)
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(564f)).ScaleY(0.94f))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554f)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
                .Delay(0.13f)
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(564f)).ScaleY(0.94f))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554f)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
           ;
            // In each EyeR blink the eye first tweens to 564 while squashing ScaleY to 0.94 over
            // 0.07. Then, in 0.03 steps, it jumps to 554 with ScaleY back to 1 and skin "closed",
            // to 556, to 564 with "normal", and last to its rest Y of 569. The same block appears
            // three times with only the delays between copies (0.8, then 0.13) differing, so
            // changing one blink means editing all three copies.
            AddTweenModel(AnchorId.EyeR, tweenModel);

            //EyeL
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554f)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
                .Delay(0.8F)
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554f)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
                .Delay(0.13f)
                .To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554f)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556f)))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
                .Delay(0.03f)
                .Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
           ;
            // EyeL runs the same three blinks on the same timing as EyeR, so both eyes close
            // together. Its squash step targets 563.9 rather than 564, and its X is set only by
            // the opening Apply, to 176.
            AddTweenModel(AnchorId.EyeL, tweenModel);

            //Nose
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530f)))
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(525f)))
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)))
                .Delay(0.8F)
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(525f)))
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)))
                .Delay(0.13f)
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(525f)))
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)))
           ;
            // The nose opens at 321/530 and in each beat dips to 525 and back over 0.1 + 0.1,
            // matching the hair's three dips.
            AddTweenModel(AnchorId.Nose, tweenModel);
            //Mouth
            tweenModel = TweenModel.Create()
                .Delay(0)
                .Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).OnComplete(new SkinCommand("closed")))
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(361f)))
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(365f)))
                .Delay(0.8F)
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(361f)))
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(365f)))
                .Delay(0.13f)
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(361f)))
                .To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(365f)))
            ;
            // The mouth keeps the "closed" skin from its opening Apply throughout. In each beat it
            // moves from Y 365 to 361 and back, ending at 365.
            AddTweenModel(AnchorId.Mouth, tweenModel);

        }
    }
}
