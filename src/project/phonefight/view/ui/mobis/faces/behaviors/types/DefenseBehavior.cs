/*
 * Builds the "defense" face reaction, passing 1.0 to the base class, as one TweenModel per anchor
 * registered through AddTweenModel. Hair and nose bob twice around a 0.27 pause. Eyes and mouth
 * move into a pain pose, hold it and retrace their steps, switching skins among "anger", "closed",
 * "pain" and Sad. Timings add up to 0.87 for hair, nose and mouth (0.13 + 0.17 + 0.27 + 0.13 +
 * 0.17 for the hair) and to 0.75 for each eye.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
    public class DefenseBehavior : Behavior
    {
        /*******************
         ******* CONSTRUCTOR *******
         ********************/

        public DefenseBehavior() : base("defense", 1.0f)
        {
            init();
        }

        /*********************
         ******* LIFECYCLE *******
         **********************/

        private void init()
        {
            // < HAIR >
            TweenModel TWEEN_HAIR;
            // The amplitude is converted once through MobiDisplay.Get and reused with both signs,
            // so each down-and-up pair of relative moves sums to zero.
            float HAIR_DEFENSE_AMPLITUDE = MobiDisplay.Get(5.0f);
            // There are two bobs of 0.13 out and 0.17 back, with a 0.27 pause between them.
            TWEEN_HAIR = TweenModel.Create()
                .To(0.13f, TweenParams.Create().RelativePositionY(-HAIR_DEFENSE_AMPLITUDE))
                .To(0.17f, TweenParams.Create().RelativePositionY(HAIR_DEFENSE_AMPLITUDE))
                .Delay(0.27f)
                .To(0.13f, TweenParams.Create().RelativePositionY(-HAIR_DEFENSE_AMPLITUDE))
                .To(0.17f, TweenParams.Create().RelativePositionY(HAIR_DEFENSE_AMPLITUDE));
            AddTweenModel(AnchorId.Hair, TWEEN_HAIR);

            // < EYE R >
            TweenModel TWEEN_EYE_R;
            // This offset is subtracted from the opened Y to get the squint height: 560 - 5.05 =
            // 554.95, used in steps 1 and 7.
            float EYE_R_DEFENSE_Y_OFFSET = 5.05f;
            float X_FIRST_OPENED_EYE_R = 462f;
            float Y_FIRST_OPENED_EYE_R = 560f;
            float X_FIRST_CLOSED_EYE_R = 463f;
            float Y_FIRST_CLOSED_EYE_R = 544f;
            // X_LAST_CLOSED_EYE_R holds the same 463 as X_FIRST_CLOSED_EYE_R, so steps 2 and 5
            // place the closed eye at the same X.
            float X_LAST_CLOSED_EYE_R = 463f;
            // Step 4 moves the right eye to X 454 and eases Y from 545 to 553 over 0.10. Because
            // of that move, steps 5 and 7 must set X again, to 463 and then 462.
            float X_PAIN_EYE_R = 454f;
            float Y_PAIN_EYE_R_1 = 545f;
            float Y_PAIN_EYE_R_2 = 553f;
            // Steps 1 to 4 go from anger to closed to pain. Step 5 waits 0.27 + 0.03, and steps 5
            // to 7 replay closed and anger in reverse. The traced time is 0.10 + 3 × 0.03 + 0.10 +
            // 0.30 + 2 × 0.03 + 0.10 = 0.75.
            TWEEN_EYE_R = TweenModel.Create()
                //1
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(X_FIRST_OPENED_EYE_R)).PositionY(MobiDisplay.Get(Y_FIRST_OPENED_EYE_R)).OnComplete(new SkinCommand("anger")))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_OPENED_EYE_R - EYE_R_DEFENSE_Y_OFFSET)).ScaleY(0.94f))
                //2
                .Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(X_FIRST_CLOSED_EYE_R)).PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_EYE_R)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                //3
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_EYE_R + 2f)))
                //4
                .Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(X_PAIN_EYE_R)).PositionY(MobiDisplay.Get(Y_PAIN_EYE_R_1)).OnComplete(new SkinCommand("pain")))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_PAIN_EYE_R_2)))
                //5
                .Delay(0.27f).Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(X_LAST_CLOSED_EYE_R)).PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_EYE_R + 2f)).OnComplete(new SkinCommand("closed")))
                //6
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_EYE_R)))
                //7
                .Delay(0.03f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(X_FIRST_OPENED_EYE_R)).PositionY(MobiDisplay.Get(Y_FIRST_OPENED_EYE_R - EYE_R_DEFENSE_Y_OFFSET)).ScaleY(0.94f).OnComplete(new SkinCommand("anger")))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_OPENED_EYE_R)).ScaleY(1f));
            AddTweenModel(AnchorId.EyeR, TWEEN_EYE_R);

            // < EYE L >
            TweenModel TWEEN_EYE_L;
            float EYE_L_DEFENSE_Y_OFFSET = 5.05f;
            float X_FIRST_OPENED_EYE_L = 176f;
            float Y_FIRST_OPENED_EYE_L = 560f;
            float Y_FIRST_CLOSED_EYE_L = 544f;
            // The left eye's pain Y values sit 1.95 below the right eye's 545 and 553.
            float Y_PAIN_EYE_L_1 = 543.05f;
            float Y_PAIN_EYE_L_2 = 551.05f;
            // Only step 1 sets the left eye's X, to 176. Every later step changes Y alone, which
            // is why no X constants exist beyond X_FIRST_OPENED_EYE_L.
            TWEEN_EYE_L = TweenModel.Create()
                //1
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(X_FIRST_OPENED_EYE_L)).PositionY(MobiDisplay.Get(Y_FIRST_OPENED_EYE_L)).OnComplete(new SkinCommand("anger")))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_OPENED_EYE_L - EYE_L_DEFENSE_Y_OFFSET)).ScaleY(0.94f))
                //2
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_EYE_L)).ScaleY(1f).OnComplete(new SkinCommand("closed")))
                //3
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_EYE_L + 2f)))
                //4
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_PAIN_EYE_L_1)).OnComplete(new SkinCommand("pain")))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_PAIN_EYE_L_2)))
                //5
                .Delay(0.27f).Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_EYE_L + 2f)).OnComplete(new SkinCommand("closed")))
                //6
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_EYE_L)))
                //7
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_OPENED_EYE_L - EYE_L_DEFENSE_Y_OFFSET)).ScaleY(0.94f).OnComplete(new SkinCommand("anger")))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_OPENED_EYE_L)).ScaleY(1f));
            AddTweenModel(AnchorId.EyeL, TWEEN_EYE_L);

            // < NOSE >
            TweenModel TWEEN_NOSE;
            float X_FIRST_OPENED_NOSE = 322f;
            float Y_FIRST_OPENED_NOSE = 531f;
            float Y_PAIN_NOSE_1 = 526f;
            // The skin name passed is the string "null", not a null reference. The nose dips from
            // 531 to 526 over 0.13 and returns over 0.17, twice.
            TWEEN_NOSE = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(X_FIRST_OPENED_NOSE)).PositionY(MobiDisplay.Get(Y_FIRST_OPENED_NOSE)).OnComplete(new SkinCommand("null")))
                .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_PAIN_NOSE_1)))
                .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_OPENED_NOSE)))
                .Delay(0.27f)
                .To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_PAIN_NOSE_1)))
                .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_OPENED_NOSE)));
            AddTweenModel(AnchorId.Nose, TWEEN_NOSE);

            // < MOUTH >
            TweenModel TWEEN_MOUTH;
            float X_FIRST_CLOSED_MOUTH = 318f;
            float Y_FIRST_CLOSED_MOUTH = 374f;
            // The mouth first drops by this amplitude, 374 + 8 = 382, before it snaps to the pain
            // pose at 362.5.
            float MOUTH_DEFENSE_AMPLITUDE_1 = 8f;
            float Y_PAIN_MOUTH_1 = 362.5f;
            float Y_PAIN_MOUTH_2 = 372.65f;
            // Entering pain squashes the mouth to ScaleX 1.05 and ScaleY 0.75, then eases to Y
            // 372.65 at scale 1 over 0.10. After the 0.27 hold it replays this in reverse: it
            // squashes again, snaps to 382 with the Sad skin, and eases to 374 over 0.17.
            TWEEN_MOUTH = TweenModel.Create()
                .Delay(0.0f).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(X_FIRST_CLOSED_MOUTH)).PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_MOUTH)).OnComplete(new SkinCommand(Sad)))
                .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_MOUTH + MOUTH_DEFENSE_AMPLITUDE_1)))
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_PAIN_MOUTH_1)).ScaleX(1.05f).ScaleY(0.75f).OnComplete(new SkinCommand("pain")))
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_PAIN_MOUTH_2)).ScaleX(1f).ScaleY(1f))
                .Delay(0.27f)
                .To(0.10f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_PAIN_MOUTH_1)).ScaleX(1.05f).ScaleY(0.75f))
                .Delay(0.03f).Apply(TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_MOUTH + MOUTH_DEFENSE_AMPLITUDE_1)).ScaleX(1f).ScaleY(1f).OnComplete(new SkinCommand(Sad)))
                .To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(Y_FIRST_CLOSED_MOUTH)));
            AddTweenModel(AnchorId.Mouth, TWEEN_MOUTH);
        }
    }
}
