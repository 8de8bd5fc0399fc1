/*
 * Runs a horizontal, endlessly wrapping strip of item views that the user drags, flings or taps
 * and that then eases to the nearest slot. Start lays out views over data added beforehand, and a
 * transparent zone catches touch-down to begin a drag. On release a snapped destination is chosen;
 * a per-frame render eases the container toward it and dispatches CHANGE once it settles. As the
 * container crosses slot boundaries, views leaving one end move to the other with wrapped data.
 */
using com.nordevo.fw.unity.view.display;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.shared
{
	public class WheelMenu : Container
	{
		public int CurrentIdx
		{
			get
			{
				// This is the target slot of the container (destination divided by itemWidth), so
				// scrolling forward makes it negative.
				return idxDestination;
			}
		}

		public int Count
		{
			get { return datas.Count; }
		}

		private List<WheelMenuItem> items;
		private List<WheelMenuData> datas;
		private int itemWidth;

		private Container cnt;
		private Shape zone;
		/// <summary>
		/// Cached by Start and used by setData for wrapping, so data added after Start is not
		/// shown.
		/// </summary>
		private int datasCount;
		
		private int idxDestination;
		private float destination;
		private float mov;
		private float lastPos;
		
		private int lastIdx;
		private int currentIdx;

		private float dx;
		private float ax;
		private float vx;
		private int stopCount;

		public WheelMenu(Vector2 size, int itemWidth)
		{
			this.itemWidth = itemWidth;

			items = new List<WheelMenuItem> ();
			datas = new List<WheelMenuData> ();
			
			cnt = Pools.Container.Create();
			cnt.Y = MobiDisplay.Get(25f);
			AddChild(cnt);

			zone = Pools.Shape.Create(new object[]{size.x, size.y, ColorEnum.ALPHA_ZERO});
			AddChild(zone);
		}

		private void touchDownHandler(Notif ntf)
		{
			MainScene.Scene.AddNotifListener (TouchNotif.MOVE, touchMoveHandler);
			MainScene.Scene.AddNotifListener (TouchNotif.UP, touchUpHandler);
			// The drag moves the container directly, so easing stops until release.
			MainScene.Scene.Framer.RemoveEnterFrameListener (render);

			lastPos = MainScene.Scene.MouseManager.MousePosition.x;

			destination = cnt.X;
			mov = 0;
			vx = 0;
			stopCount = 0;
		
		}

		private void touchMoveHandler(Notif ntf)
		{
			float mp = MainScene.Scene.MouseManager.MousePosition.x;
			vx = mp - lastPos;
			destination += vx;
			// Total absolute drag distance, used on release to tell a tap from a fling.
			mov += (vx > 0) ? vx : -vx;

			cnt.X += destination - cnt.X;

			reorganizeItems ();

			lastPos = mp;
		}
		
		private void touchUpHandler(Notif ntf)
		{
			MainScene.Scene.RemoveNotifListener (TouchNotif.MOVE, touchMoveHandler);
			MainScene.Scene.RemoveNotifListener (TouchNotif.UP, touchUpHandler);
			MainScene.Scene.Framer.AddEnterFrameListener (render);

			// A fling needs at least 15 units of travel and projects the last movement five times
			// further.
			if (mov >= 15) {
				float mp = MainScene.Scene.MouseManager.MousePosition.x;
				destination += (mp - lastPos) * 5;
			} else {
				destination = cnt.X;
				
				// A tap picks a column in scene-local coordinates: column 0 steps back one slot,
				// column 2 steps forward, any other stays.
				int zoneIdx = (int) ((MainScene.Scene.MouseManager.MousePosition.x - MainScene.Scene.X / MainScene.Scene.ScaleX) / itemWidth);

				switch (zoneIdx) {
				case 0:
					destination += itemWidth;
					break;
				case 2:
					destination -= itemWidth;
					break;
				}
			}

			// Rounds half away from zero, e.g. -1.6 widths gives (int)(-2.1) = -2.
			float modulo = (destination < 0) ? -0.5f : 0.5f;

			int sign = (int) (destination / itemWidth + modulo);

			destination = sign * itemWidth;

			if (idxDestination != sign) {
				idxDestination = sign;
			}
		}

		private void render(Notif ntf)
		{
			if (stopCount < 10) {
				// Spring step: an eighth of the remaining distance is added to the velocity, then
				// damped by 0.7.
				dx = (destination - cnt.X) * 0.125f;
				vx += dx;
				vx *= 0.7f;

				cnt.X += vx;

				// Counts frames whose velocity truncates to zero; the first fires CHANGE once and
				// jumps to 2, and at 10 render unsubscribes.
				if ((int) vx == 0) {
					stopCount++;
				}

				if (stopCount == 1) {
					DispatchNotif (new Notif (Notif.CHANGE));
					stopCount++;
				}
			} else {
				MainScene.Scene.Framer.RemoveEnterFrameListener (render);
			}

			reorganizeItems();
		}

		private void reorganizeItems()
		{
			// E.g. cnt.X = -2.4 widths gives slot 2.
			int newIdx = -Mathf.RoundToInt(cnt.X / itemWidth);

			if (newIdx != currentIdx) {
				lastIdx = currentIdx;
				currentIdx = newIdx;

				WheelMenuItem itemToSwitch;
				int l;

				if (lastIdx < currentIdx) {
					// Each crossed slot moves the front view to l+3; going from 0 to 1 sends the
					// view at -1 to 4, keeping slots currentIdx-1 to currentIdx+3.
					for (l = lastIdx + 1;l <= currentIdx; l++) {
						newIdx = l + 3;

						itemToSwitch = items [0];
						itemToSwitch.X = newIdx * itemWidth;

						items.RemoveAt(0);
						items.Add(itemToSwitch);

						setData(itemToSwitch, newIdx);
					}
				} else {
					// Each crossed slot from lastIdx-1 down to currentIdx moves the last view to
					// slot l-1 at the front.
					for (l = lastIdx; (--l) >= currentIdx;) {
						newIdx = items.Count - 1;

						itemToSwitch = items [newIdx];

						items.RemoveAt(newIdx);

						newIdx = l - 1;

						itemToSwitch.X = newIdx * itemWidth;

						items.Insert(0, itemToSwitch);

						setData(itemToSwitch, newIdx);
					}
				}
			}
		}

		private void setData(WheelMenuItem itemToSwitch, int idx)
		{
			idx %= datasCount;
			// Wraps into [0, datasCount): with 3 datas, -1 % 3 is -1, giving 2.
			idx = (idx >= 0) ? idx : datasCount + idx;

			itemToSwitch.Data = datas [idx];
		}

		public void AddData (WheelMenuData data)
		{
			datas.Add (data);
		}
		
		private void RemoveData (WheelMenuData data)
		{
			int dataIndex = 0;

			int len = datas.Count;

			WheelMenuData d;
			for (int l = 0; l < len; l++) {
				d = datas [l];
				// Only the first entry with a matching ID is removed.
				if (d.ID == data.ID) {
					datas.Remove (d);
					dataIndex = l;

					if (CurrentIdx == dataIndex) {
					}
					break;
				}
			}
		}

		public void Start()
		{
			WheelMenuItem itemToAdd;
			int x = -itemWidth;
			datasCount = datas.Count;

			if (datasCount == 0) {
				return;
			}

			int pos;
			int idx;
			for (pos = -1; pos < 4; pos++) {
				// Slot -1 maps to the last data, so the last item sits left of the first.
				idx = (pos >= 0) ? pos : datasCount + pos % datasCount;

				// Slots past the data count are skipped, giving fewer views.
				if (idx < datas.Count && datas[idx] != null) {
					itemToAdd = new WheelMenuItem(datas[idx], itemWidth);
					itemToAdd.X = x;
					cnt.AddChild(itemToAdd);
					items.Add(itemToAdd);
					
					x += itemWidth;
				}
			}

			zone.Interactive = true;
			zone.AddNotifListener (TouchNotif.DOWN, touchDownHandler);
		}

		public void SelectIdx(int idx)
		{
			// Slot idx is reached at container X = -idx * itemWidth.
			idxDestination = -idx;
			destination = idxDestination * itemWidth;

			stopCount = 0;

			MainScene.Scene.Framer.AddEnterFrameListener (render);
		}

		public override void Destroy()
		{
			// Unsubscribes render so it stops moving this container after destruction.
			MainScene.Scene.Framer.RemoveEnterFrameListener (render);

			base.Destroy();
		}
	}
}
