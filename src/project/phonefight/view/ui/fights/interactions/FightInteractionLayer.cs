/*
 * Overlay that spawns fight bubbles from model lists and relays group commands to them. Bubbles go
 * into bubblesContainer. CLEAR_BUBBLES and EXPLODE_BUBBLES notifs heard on the layer make every
 * bubble in that container run away or explode. Both listeners are removed in Destroy.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.fights.interactions
{
    public class FightInteractionLayer : Container
    {
        private Container bubblesContainer;
        private Container traceContainer;
        private int traceFrameCount;

        public FightInteractionLayer()
        {
            bubblesContainer = com.nordevo.fw.unity.collections.pools.Pools.Container.Create();
            AddChild(bubblesContainer);
            
            this.AddNotifListener(FightBubble.CLEAR_BUBBLES, this.onClearBubbles);
            this.AddNotifListener(FightBubble.EXPLODE_BUBBLES, this.onExplodeBubbles);
        }

        private void onClearBubbles(Notif n)
        {
            // The child count is read once, before the loop starts.
            for (int i = bubblesContainer.NumChildren, j = 0; j < i; ++j)
            {
                var bubble = bubblesContainer.GetChildAt(j) as FightBubble;
                bubble.RunAway();
            }
        }

        private void onExplodeBubbles(Notif n)
        {
            for (int i = bubblesContainer.NumChildren, j = 0; j < i; ++j)
            {
                var bubble = bubblesContainer.GetChildAt(j) as FightBubble;
                bubble.Explode();
            }
        }

        /**
         * Spawns one bubble per entry of the list, each started slightly after the previous one
         * @param dataList the bubbles to show
         * 
         */ 
        public void PlayInteractionData(List<FightBubbleModel> dataList)
        {
            // A null list spawns nothing.
            if (dataList == null)
                return;

            // Starts are staggered by 0.08 s per bubble, so the third bubble waits 0.16 s.
            int n = 0;
            foreach (FightBubbleModel data in dataList)
            {
                FightBubble bubble = FightBubble.GetFightBubble(data);
                // Every bubble spawns at the same point near the top right, then fans out along
                // its own random move.
                bubble.X = (MainScene.WIDTH - MobiDisplay.Get(50));
                bubble.Y = MobiDisplay.Get(150);
                bubblesContainer.AddChild(bubble);
                bubble.Start(n * 0.08f);
                n++;
            }
        }
        
        public override void Destroy()
        {
            this.RemoveNotifListener(FightBubble.CLEAR_BUBBLES, this.onClearBubbles);
            this.RemoveNotifListener(FightBubble.EXPLODE_BUBBLES, this.onExplodeBubbles);
            
            base.Destroy();
        }
    }
}
