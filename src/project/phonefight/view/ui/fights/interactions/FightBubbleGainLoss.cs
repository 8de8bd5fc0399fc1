/*
 * Bubble that carries a gain. Its icon comes from the gain's sprite. A tap credits the gain to the
 * selected fight, then plays a pop animation that ends by destroying the bubble.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.view.ui.fights.ui.elements;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.fights.interactions
{
    public class FightBubbleGainLoss : FightBubble
    {

        protected GainLoss gain;
        protected FightNumber number;

        public FightBubbleGainLoss(FightBubbleModel d) : base(d){}

        public override void SetData(FightBubbleModel data)
        {
            base.SetData(data);
            // A model without a gain falls back to a default GainLoss on state.WeakCurrency so an
            // icon can still be built. That fallback is never credited on tap.
            if(data.Gain!=null)
            {
                gain = data.Gain;
            }
            else {
                gain = new GainLoss("state.WeakCurrency",GainLossOperation.ADDITION,false,1);
            }
            icon = com.nordevo.fw.unity.collections.pools.Pools.Shape.Create(gain.SpriteAssetIdMedium.SpriteID);
            AddChild(icon);
        }

        protected override void onBubbleUp(Notif n)
        {
            // The gain is credited only when a fight is selected and the model carried its own
            // gain.
            if (MainScene.Scene.FightsManager.SelectedFight != null && data.Gain != null)
            {
                MainScene.Scene.FightsManager.SelectedFight.AddGainBubble(data.Gain);
            }

            closing = true;
            Interactive = false;

            // Currency gains show their amount. The bubble and icon shrink over 0.4 s while a
            // double-size yellow number fades over 1 s, and the number's completion destroys the
            // bubble.
            if (gain.TargetPropId == "state.WeakCurrency")
            {
                Tween.Create(bubble).To(.4f, TweenParams.Create().
                    Scale(0f).
                    Alpha(0f).
                    PositionX(0f).
                    PositionY(0f));

                Tween.Create(icon).To(.4f,TweenParams.Create().
                    Scale(0f).
                    PositionY(icon.Y + icon.Height/2));

                number = new FightNumber(gain.GainValueToInt,"yellow");
                number.Scale = 2f;
                // The size is read after scaling to 2, and the tween moves the number by minus
                // half of it to centre it on the origin.
                float w = number.Width;
                float h = number.Height;
                this.AddChild(number);
                Tween.Create(number).To(1f, TweenParams.Create().
                    PositionX(-w/2).
                    PositionY(-h/2).
                    Alpha(0f).
                    OnComplete(new FightBubbleCloseEndAnimationCmd(this)));
            }
            else {
                // Other gains just shrink; completion of the icon's tween destroys the bubble.
                Tween.Create(bubble).To(.4f, TweenParams.Create().
                    Scale(0f).
                    Alpha(0f).
                    PositionX(0f).
                    PositionY(0f));
                Tween.Create(icon).To(.4f, TweenParams.Create().
                    Scale(0f).
                    PositionX(0f).
                    PositionY(0f).
                    OnComplete(new FightBubbleCloseEndAnimationCmd(this)));
            }


            base.onBubbleUp(n);
        }
    }
}
