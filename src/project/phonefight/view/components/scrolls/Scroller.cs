/*
 * Base of a recycling list view. Only enough ScrollerItem instances for the visible rows plus one
 * are created. As the content container cnt scrolls, they are rotated between its two ends and
 * refilled with the slice of Data at their row. Subclasses supply item counts, positions, the row
 * index, dragging and easing for their axis. A touch down on the zone shape starts scene-wide move
 * and up listening; moves drag unless Locked, and release hands off to an enter-frame render loop.
 */
using UnityEngine;
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.enums;
using com.nordevo.fw.unity.view.display.materials;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.components.scrolls
{
	public class Scroller : Container
	{
        protected Vector2 zoneSize;
        protected int itemSize;
        protected int rowSize;
        
		protected int padding;
        /// <summary>
        /// Distance from one row to the next; item positions, scroll limits and row indexes are all
        /// multiples of it.
        /// </summary>
        protected int realItemSize;
        
        protected Type scrollerItemType;

        /// <summary>
        /// Set by the subclass init before base.init creates the items: rows filled with data per
        /// update, rows fully in view, and the size of the item pool.
        /// </summary>
        protected int itemsShownCount;
        protected int itemsCreatedCount;
        protected int itemsVisibleCount;

        protected List<ScrollerItem> items;
		protected Container cnt;
		protected Shape zone;

		protected ArrayList data;
        protected int datasCount;
		/// <summary>
		/// currentIdx is the first row in view and lastIdx its previous value; maxIdx is the number
		/// of rows needed for Data.
		/// </summary>
		protected int currentIdx;
		protected int lastIdx;
		protected int maxIdx;		
		
		protected float lastPos;

		// scroll
		protected int maxScrollPos;
		protected float destination;

		// test permettant de voir si l'event tap est emis dans un item ou si le mouvement est détecté
		protected float startTestPos;
		protected float mouvTestValue;

        // modifier les valeurs pour diminuer la sensibilité au sroll
        private float maxMov = MobiDisplay.Get(15);
        
        /// <summary>
        /// Distance dragged since the last touch down, summed as absolute values by
        /// verifyTouchAvailable.
        /// </summary>
        private float mov;
		private bool locked;
        private bool touchItemAvailable = true;

		public Scroller(Vector2 zoneSize, int itemSize, int padding, Type scrollerItemType) : base()
		{
			this.zoneSize = zoneSize;

			this.itemSize = itemSize;			
			rowSize = itemSize;			
			this.padding = padding;			
			this.scrollerItemType = scrollerItemType;
			realItemSize = itemSize + padding;
			
			items = new List<ScrollerItem>();
			cnt = Pools.Container.Create();
			AddChild(cnt);
			init();
		}
		
        public bool TouchItemAvailable
		{
			get
			{
				return touchItemAvailable;
			}

            set
            {
                touchItemAvailable = value;
            }
		}
		
		public bool Locked
		{
			get
			{
				return locked;
			}
			
			set
			{
				if (locked != value)
				{
					// Resetting lastPos when the lock changes keeps the next drag step from
					// including movement made while locked.
					lastPos = MainScene.Scene.MouseManager.MousePosition.y;
				}
				
				locked = value;
			}
		}
        
        #region Handlers
		protected virtual void touchDownHandler(Notif ntf)
		{
			MainScene.Scene.AddNotifListener(TouchNotif.MOVE, touchMoveHandler);
			MainScene.Scene.AddNotifListener(TouchNotif.UP, touchUpHandler);
            // Stopping the easing loop lets the finger take over the content from where it
            // currently is.
            MainScene.Scene.Framer.RemoveEnterFrameListener(render);            
            TouchItemAvailable = true;
			
			mov = 0;
		}
		
		protected virtual void touchMoveHandler(Notif ntf)
		{
			if(!locked)
			{				
				move(ntf);
			}
		}
        
        protected virtual void move(Notif ntf)
        {            
        }
		
		protected virtual void render(Notif ntf)
		{
		}

		protected virtual void touchUpHandler(Notif ntf)
		{
			MainScene.Scene.RemoveNotifListener(TouchNotif.UP, touchUpHandler);
            MainScene.Scene.RemoveNotifListener(TouchNotif.MOVE, touchMoveHandler);

			// Easing resumes only while the container is not cleared.
			if(!cleared)
			{
				MainScene.Scene.Framer.AddEnterFrameListener(render);
			}
		}
        #endregion

		protected virtual void init()
		{
			initItems();
			initScroll();
		}

		protected virtual void initScroll()
        {
            zone = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.ALPHA_ZERO), zoneSize.x, zoneSize.y);
			AddChild(zone, 0);  
			
			destination = 0;
		}
        protected virtual void initItems()
        {			
		}		
        
		#region getters setters
		public System.Collections.ArrayList Data
		{
			get
			{
				return data;
			}
			
			set
			{
				data = value;
				config();
			}
		}		

		public Type ScrollerItemType
        {
			get
			{
				return scrollerItemType;
			}
			
			set
			{
				// A different type destroys every pooled item and builds a new pool through
				// initItems; assigning the same type does nothing.
				if (scrollerItemType != value)
				{
					int c = items.Count;
					while (--c > -1)
					{
						items[c].Destroy();
					}
					items = new List<ScrollerItem>();
				}
				else
				{
					return;
				}
				
				scrollerItemType = value;
				initItems();
			}
		}

		#endregion
		
		protected virtual void config()
		{
			destination = 0;
			currentIdx = lastIdx = 0;
			datasCount = data.Count;
			// Items are detached here, and resetAndPositionItems re-adds the ones needed.
			cnt.RemoveChildren();
			cnt.X = cnt.Y = 0;
			
			updateData();
			resetAndPositionItems();
			
			// Touch scrolling is attached only when there are more rows than fit in view.
			if (maxIdx > itemsVisibleCount - 1)
			{
				zone.AlwaysInteractive = true;
				zone.AddNotifListener(TouchNotif.DOWN, touchDownHandler);
			}
		}
		
		protected virtual void updateItems()
		{		
			// The pool is rotated one row at a time. Going forward, the head item moves to the
			// tail and is placed after the last row. Going back, the tail item moves to the head
			// at the new top row. Example: currentIdx moving from 2 to 4 rotates twice, for n = 3
			// and n = 4.
			int idx = getIdx();
            if(idx == currentIdx)
            {
                return;
            }

			lastIdx = currentIdx;
			currentIdx = idx;

			int i, n;		
			ScrollerItem item;

            // le scroll avance
			if(lastIdx < currentIdx)
			{
				for(n = lastIdx + 1; n <= currentIdx; n++)
				{				
					i = n + itemsVisibleCount; // tête de file

					item = items[0];//extrait le 1er

					items.RemoveAt(0);
					items.Add(item); // le met à la fin de la file

					// Near the end of the data the recycled item has no row to show, so it is
					// detached instead of positioned.
					if(i < maxIdx)
					{
						applyEndPos(item, n);
                        cnt.AddChild(item);
					}
					else
					{
						cnt.RemoveChild(item);
					}
				}
			}
			else 
			{
                // le scroll recule
                
				for(n = lastIdx; --n >= currentIdx;)
				{
					idx = items.Count - 1;
					item = items[idx];

					applyStartPos(item, n);
				 
                    cnt.AddChild(item);
					items.RemoveAt(idx);
					items.Insert(0, item);
				}
			}

			updateData();
		}

		protected virtual int getIdx()
		{
			return 0;
		}
		
		protected virtual void applyStartPos(ScrollerItem item, int idx)
		{
		}
		
        protected virtual void applyEndPos(ScrollerItem item, int idx)
        {
        }

        public virtual void Update()
        {
            updateData();
        }

        protected virtual void updateData()
		{
			ArrayList dataarray;
			
			int itemdataidx;
			// The first item's ItemsCount sets how many consecutive Data entries each row takes.
			int n = items[0].ItemsCount;
			int i, j;	

			int len = currentIdx + itemsShownCount;	
			if(len > maxIdx)
			{
				len = maxIdx;
			}
			
            int itemIdx = 0;
            for(i = currentIdx; i < len; i++)
			{
				// Example: with n = 3, row 2 takes entries 6, 7 and 8; entries past the end of
				// Data are left out, so the last row may get a shorter list.
				itemdataidx = i * n;
				dataarray = new ArrayList();
				for(j = 0; j < n; j++)
				{
					if(data.Count > (itemdataidx + j))
					{
						dataarray.Add(data[itemdataidx + j]);
					}
				}
				
				// A new ArrayList is assigned every time, so the reference check in
				// ScrollerItem.Data never skips the refresh.
				items[itemIdx].Data = dataarray;
                itemIdx++;
            }
		}

		protected virtual void resetAndPositionItems()
		{
		}

        protected void verifyTouchAvailable(float mov)
        {
            if (mov < 0)
            {
                mov = -mov;
            }

            this.mov += mov;
            // Once the summed movement reaches maxMov, the gesture counts as a scroll and items
            // should ignore the tap; the flag resets only on the next touch down.
            if (this.mov >= maxMov)
            {
                TouchItemAvailable = false;
            }
        }
		
        public override void Destroy()
		{
			MainScene.Scene.RemoveNotifListener(TouchNotif.UP, touchUpHandler);
			MainScene.Scene.RemoveNotifListener(TouchNotif.MOVE, touchMoveHandler);
            MainScene.Scene.Framer.RemoveEnterFrameListener(render);
			
			if(zone != null)
			{
				zone.Destroy();
				zone = null;
			}
				
			if(cnt != null)
			{
				cnt.Destroy();
				cnt = null;
			}
				
			int i;
			int count = items.Count;
            for(i = 0; i < count; i++)
			{				
				items[i].Destroy();
			}

			base.Destroy();
		}
	}
}
