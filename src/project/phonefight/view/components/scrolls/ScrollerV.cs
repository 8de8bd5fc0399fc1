/*
 * Vertical scroller that places items at negative Y, one row apart below the origin, and raises
 * cnt.Y from 0 up to maxScrollPos. Every drag step moves the content directly, clamped, and adds
 * to the tap-cancelling distance through verifyTouchAvailable. On release the last step is
 * amplified and clamped without snapping to an item. render then eases cnt.Y toward the
 * destination by an eighth of the gap per frame.
 */
using System;
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.enums;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.components.scrolls
{
	public class ScrollerV : Scroller
	{
		private float dy;	
		private float destinationModifier = MobiDisplay.Get(5f);

		public ScrollerV(Vector2 zoneSize, int itemSize, int padding, Type scrollerItemType) 
            : base(zoneSize, itemSize, padding, scrollerItemType)
		{
        }
		
		protected override void touchDownHandler(Notif ntf)
		{
			base.touchDownHandler(ntf);
			
			lastPos = MainScene.Scene.MouseManager.MousePosition.y;
			destination = cnt.Y;
		}
		
		protected override void move(Notif ntf)
		{						
			float my = MainScene.Scene.MouseManager.MousePosition.y;
			float diffPos = my - lastPos;
			destination += diffPos;
			
			verifyTouchAvailable(diffPos);

            // Clamp order matters: when maxScrollPos is negative because all rows fit, the second
            // test wins and destination stays 0.
            if (destination > maxScrollPos)
			{
				destination = maxScrollPos;
			}

			if (destination < 0)
			{
				destination = 0;
			}

			cnt.Y += destination - cnt.Y;
			updateItems();			
			
			lastPos = my;
		}

		protected override void render(Notif ntf)
		{
			int distance = (int)(destination - cnt.Y);
			if(distance != 0)
			{
				dy = (destination - cnt.Y) * 0.125f;
				cnt.Y = cnt.Y + dy;
			}
			else
			{
				cnt.Y = (int)destination;
				Scene.DefaultScene.Framer.RemoveEnterFrameListener(render);
			}
			
			updateItems();
		}

        protected override void touchUpHandler(Notif ntf)
        {
            float my = MainScene.Scene.MouseManager.MousePosition.y;

            // modifie la valeur de la destination pour permettre un scroll repris en compte lors du touchUp
            destination += (my - lastPos) * destinationModifier;

            if (destination > maxScrollPos)
            {
                destination = maxScrollPos;
            }

            if (destination < 0)
            {
                destination = 0;
            }

            base.touchUpHandler(ntf);
        }

        protected override void init()
        {
            // These counts divide by realItemSize and round: a zone 500 high with realItemSize 110
            // gives 4.55, rounded to 5 visible, with 6 shown and 6 created.
            itemsShownCount = (int)Mathf.Round(zoneSize.y / realItemSize) + 1;
            itemsVisibleCount = (int)Mathf.Round(zoneSize.y / realItemSize);
            itemsCreatedCount = itemsVisibleCount + 1;

            base.init();
        }

        protected override void initScroll()
        {
            base.initScroll();
            // Moves the hit area down by its own height so it covers the region below the origin
            // where items are laid out.
            zone.Y = -zone.Height;
        }
		
        protected override void initItems()
        {            
			ScrollerItem item;
            int c = itemsCreatedCount;
            for(int n = 0; n < c; n++)
			{
                item = (ScrollerItem)Activator.CreateInstance(scrollerItemType);
                item.Scroller = this;
				items.Add(item);
			}
		}

        protected override void config()
		{
			maxIdx = (data.Count + items[0].ItemsCount - 1) / items[0].ItemsCount;
			// Example: 10 rows, 5 visible and realItemSize 110 give (10 - 5 + 1) * 110 = 660.
			maxScrollPos = (maxIdx - itemsVisibleCount + 1) * realItemSize;
            if (data.Count == 1)
            {
                // With a single entry the limit becomes item height minus zone height; when that
                // is negative, clamping keeps the content at 0.
                maxScrollPos = (int)(itemSize - zoneSize.y);
            }
            base.config();
		}

		protected override void resetAndPositionItems()
		{
			ScrollerItem item;
			// Item n lands at Y = -(n + 1) * realItemSize, the same formula applyStartPos uses.
			int dy = -realItemSize;
			
			int n;
			int cnt = (maxIdx <= itemsVisibleCount ? maxIdx : itemsCreatedCount);			
			for(n = 0; n < cnt; n++)
			{
				item = items[n];
				item.Y = dy;
				this.cnt.AddChild(item);
				dy -= realItemSize;
			}
			
			n = cnt;
			cnt = itemsCreatedCount;
			for(; n < cnt; n++)
			{
				item = items[n];
				item.Y = dy;
				dy -= realItemSize;
				if(item.Parent != null)
				{
					this.cnt.RemoveChild(item);
				}
			}
		}
		
		protected override int getIdx()
		{
			// Example: cnt.Y of 250 with realItemSize 100 gives row 2.
			return (int)(cnt.Y / realItemSize);
		}
		
		protected override void applyStartPos(ScrollerItem item, int idx)
		{
			item.Y = - realItemSize * (idx + 1);			
		}

        protected override void applyEndPos(ScrollerItem item, int idx)
        {
            // Equals the start position of row idx + itemsCreatedCount - 1, the slot just past the
            // rest of the pool.
            item.Y = -realItemSize * (idx + itemsCreatedCount );
        }
	}
}
