using System;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.control;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.model
{
	/// <summary>
	/// Reads the mouse (touches arrive as mouse button 0) every frame and dispatches
	/// TouchNotif DOWN, MOVE and UP, bubbling, on the top-most interactive object under the
	/// pointer, or on the scene when there is none. Input.mousePosition is in screen pixels from
	/// the bottom-left, the coordinates of the display list's world. While locked nothing is
	/// dispatched.
	/// </summary>
	public class MouseManager : IInputManager
	{
		private Scene scene;
		private bool locked;
		private bool pressed;
		private Vector3 mousePosition;
		private float lastX;
		private float lastY;
		private DateTime lastInputTime;

		public MouseManager(Scene scene)
		{
			this.scene = scene;
			lastInputTime = DateTime.Now;
		}

		/// <summary>
		/// Pointer position in screen pixels divided by the scene's scale.
		/// </summary>
		public Vector3 MousePosition {
			get {
				return new Vector3(
					scene.ScaleX == 0f ? mousePosition.x : mousePosition.x / scene.ScaleX,
					scene.ScaleY == 0f ? mousePosition.y : mousePosition.y / scene.ScaleY,
					0f);
			}
		}

		/// <summary>
		/// Time since the last touch event.
		/// </summary>
		public TimeSpan Idle {
			get { return DateTime.Now - lastInputTime; }
		}

		public void Lock(bool isLocked)
		{
			locked = isLocked;
		}

		public void Update()
		{
			mousePosition = Input.mousePosition;
			float x = mousePosition.x;
			float y = mousePosition.y;

			if (Input.GetMouseButtonDown(0) && !locked) {
				pressed = true;
				lastX = x;
				lastY = y;
				touch(TouchNotif.DOWN, x, y);
			} else if (pressed && Input.GetMouseButton(0) && (x != lastX || y != lastY)) {
				if (!locked) {
					touch(TouchNotif.MOVE, x, y);
				}
				lastX = x;
				lastY = y;
			}

			if (pressed && Input.GetMouseButtonUp(0)) {
				pressed = false;
				if (!locked) {
					touch(TouchNotif.UP, x, y);
				}
				lastX = x;
				lastY = y;
			}
		}

		/// <summary>
		/// Dispatches on the top-most object hit (or the scene). On DOWN, the always interactive
		/// shapes under the point that are not the target or one of its ancestors get their own
		/// non-bubbling DOWN.
		/// </summary>
		private void touch(string type, float x, float y)
		{
			lastInputTime = DateTime.Now;

			List<DisplayObject> hits = InteractiveManager.Instance.GetObjectsUnder(x, y);
			DisplayObject target = hits.Count > 0 ? hits[0] : scene;

			target.DispatchNotif(buildNotif(type, true, target, x, y));

			if (type != TouchNotif.DOWN) {
				return;
			}
			for (int i = 1; i < hits.Count; i++) {
				Shape shape = hits[i] as Shape;
				if (shape == null || !shape.AlwaysInteractive || isAncestorOf(shape, target)) {
					continue;
				}
				shape.DispatchNotif(buildNotif(type, false, shape, x, y));
			}
		}

		private TouchNotif buildNotif(string type, bool bubbles, DisplayObject target, float x, float y)
		{
			Vector2 local = target.WorldToLocal(x, y);
			Vector2 stage = scene.WorldToLocal(x, y);
			TouchNotif n = new TouchNotif(type, bubbles, local.x, local.y, stage.x, stage.y);
			if (type == TouchNotif.MOVE) {
				Vector2 last = scene.WorldToLocal(lastX, lastY);
				n.DeltaX = stage.x - last.x;
				n.DeltaY = stage.y - last.y;
			}
			return n;
		}

		private static bool isAncestorOf(DisplayObject obj, DisplayObject child)
		{
			for (DisplayObject p = child.Parent; p != null; p = p.Parent) {
				if (p == obj) {
					return true;
				}
			}
			return false;
		}
	}
}
