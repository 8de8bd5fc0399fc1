/*
 * Horizontal scroller whose content moves toward negative X, from 0 down to maxScrollPos. Content
 * does not move until the pointer has travelled more than MobiDisplay.Get(20) from where it went
 * down, and crossing that threshold also disables item taps. After that, cnt.X follows the
 * pointer, clamped. On release the last step is amplified, snapped to a whole item and clamped,
 * and render eases cnt.X toward it by an eighth of the remaining gap each frame.
 */
using UnityEngine;
using System;
using com.nordevo.project.phonefight.enums;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.components.scrolls
{
    public class ScrollerH : Scroller
    {
        private float dx;
        private float diffMax = MobiDisplay.Get(20);
        private float destinationModifier = MobiDisplay.Get(5);

        public ScrollerH(Vector2 zoneSize, int itemSize, int padding, Type scrollerItemType)
            : base(zoneSize, itemSize, padding, scrollerItemType)
        {
        }

        protected override void touchDownHandler(Notif ntf)
        {
            base.touchDownHandler(ntf);

            lastPos = MainScene.Scene.MouseManager.MousePosition.x;
            // Starting from the current position lets a drag that interrupts easing continue from
            // where the content is.
            destination = cnt.X;

            // position de la souris 
            // test permettant de savoir si le remplacement de la position de la souris par le destination lors du scroll a été fait
            // pour savoir si l'event tap est emis dans un item ou si le scroll<a été détecté
            startTestPos = MainScene.Scene.MouseManager.MousePosition.x;
            mouvTestValue = 0;
        }

        protected override void move(Notif ntf)
        {
            if (TouchItemAvailable)
            {
                // Below the threshold the move is ignored entirely, so small jitter during a tap
                // leaves the content still.
                float testmov = Mathf.Abs(MainScene.Scene.MouseManager.MousePosition.x - startTestPos);
                if (testmov > MobiDisplay.Get(20))
                {
                    TouchItemAvailable = false;
                }
                else
                {
                    return;
                }
            }

            float mx = MainScene.Scene.MouseManager.MousePosition.x;
            destination += mx - lastPos;
            if (destination < maxScrollPos)
            {
                destination = maxScrollPos;
            }
            
            if (destination > 0)
            {
                destination = 0;
            }

            // Same as setting cnt.X to destination; while dragging, the content tracks the pointer
            // without easing.
            cnt.X += destination - cnt.X;

            updateItems();

            lastPos = mx;
        }

        protected override void render(Notif ntf)
        {
            if (cleared) return;

            // Truncating to int stops the loop once less than one unit remains; the position is
            // then set to the truncated destination and the listener is removed.
            int distance = (int)(destination - cnt.X);
            if (distance != 0)
            {
                // Each frame covers an eighth of the remaining gap: a gap of 160 moves 20, then
                // 17.5, and so on.
                dx = (destination - cnt.X) * .125f;
                cnt.X = cnt.X + dx;
            }
            else
            {
                cnt.X = (int)destination;
                Scene.DefaultScene.Framer.RemoveEnterFrameListener(render);
            }

            updateItems();
        }

        protected override void touchUpHandler(Notif ntf)
        {
            float mx = MainScene.Scene.MouseManager.MousePosition.x;

            // Multiplying the final pointer step by destinationModifier turns a quick flick into a
            // longer throw.
            destination += (mx - lastPos) * destinationModifier;

            float baseIdxModif = destination < 0 ? - 0.5f : 0.5f;
            // Rounds half away from zero to a whole item. With realItemSize 100, a destination of
            // -260 gives -3.1, truncated to -3, so it snaps to -300; -240 gives -2.9, truncated to
            // -2, so it snaps to -200.
            int baseIdx = (int)(destination / realItemSize + baseIdxModif);
            destination = baseIdx * realItemSize;

            if (destination < maxScrollPos)
            {
                destination = maxScrollPos;
            }

            if (destination > 0)
            {
                destination = 0;
            }

            base.touchUpHandler(ntf);
        }

        protected override void init()
        {
            // These counts divide by itemSize without padding and truncate: a zone 350 wide with
            // itemSize 100 gives 3 visible, 4 shown and 4 created.
            itemsShownCount = (int)(zoneSize.x / itemSize) + 1;
            itemsVisibleCount = (int)(zoneSize.x / itemSize);
            itemsCreatedCount = itemsVisibleCount + 1;

            base.init();
        }

        protected override void initItems()
        {
            ScrollerItem item;
            int c = itemsCreatedCount;

            for (int n = 0; n < c; n++)
            {
                item = (ScrollerItem)Activator.CreateInstance(scrollerItemType);
                item.Scroller = this;
                items.Add(item);
            }
        }

        protected override void config()
        {
            // Rounded up: leftover entries that don't fill a whole view still count as a row.
            maxIdx = (data.Count + items[0].ItemsCount - 1) / items[0].ItemsCount;
            // Example: 10 rows, 3 visible and realItemSize 110 give -(10 - 3 + 1) * 110 = -880.
            maxScrollPos = -(maxIdx - itemsVisibleCount + 1) * (realItemSize);
            base.config();
        }

        protected override void resetAndPositionItems()
        {
            ScrollerItem item;
            int dx = padding;

            int n;
            // With no more rows than fit, only maxIdx items are attached; otherwise the whole pool
            // is.
            int cnt = (maxIdx <= itemsVisibleCount ? maxIdx : itemsCreatedCount);
            for (n = 0; n < cnt; n++)
            {
                item = items[n];
                item.X = dx;
                this.cnt.AddChild(item);
                dx += realItemSize;
            }

            n = cnt;
            cnt = itemsCreatedCount;
            // The remaining pool items get positions past the last attached one, but stay detached
            // until updateItems needs them.
            for (; n < cnt; n++)
            {
                item = items[n];
                item.X = dx;
                dx += realItemSize;
                if (item.Parent != null)
                {
                    this.cnt.RemoveChild(item);
                }
            }
        }

        protected override int getIdx()
        {
            // Example: cnt.X of -250 with realItemSize 100 gives -(-2) = 2, the first row in view.
            return -(int)(cnt.X/realItemSize);
        }

        protected override void applyStartPos(ScrollerItem item, int idx)
        {
            item.X = realItemSize * idx + padding;
        }

        protected override void applyEndPos(ScrollerItem item, int idx)
        {
            // Places the item itemsCreatedCount - 1 rows after row idx, in the slot just past the
            // rest of the pool.
            item.X = realItemSize * (idx + itemsCreatedCount - 1) + padding;
        }
    }
}
