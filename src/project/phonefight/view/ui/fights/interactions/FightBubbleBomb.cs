/*
 * Bomb bubble: a tap explodes it, asks the interaction layer to explode every other bubble, then
 * runs the shared tap handling.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.fights.dto;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.fights.interactions
{
    public class FightBubbleBomb : FightBubble
    {

        public FightBubbleBomb(FightBubbleModel d) : base(d) { }

        /// <summary>
        /// Runs from the base constructor chain after the bubble shape exists, and adds the bomb
        /// icon.
        /// </summary>
        public override void SetData(FightBubbleModel data)
        {
            base.SetData(data);

            icon = com.nordevo.fw.unity.collections.pools.Pools.Shape.Create("shared_bomb");
            AddChild(icon);
        }

        protected override void onBubbleUp(Notif n)
        {
            Explode();
            // FightInteractionLayer answers EXPLODE_BUBBLES by calling Explode on every bubble;
            // this one is already closing, so for it that call only stops it.
            this.DispatchNotif(new Notif(FightBubble.EXPLODE_BUBBLES, true));
            base.onBubbleUp(n);
        }

        public override void Destroy(){
            if (icon != null)
            {
                icon.Destroy();
                icon = null;
            }

            if (bubble != null)
            {
                bubble.Destroy();
                bubble = null;
            }

            base.Destroy();
        }
    }
}
