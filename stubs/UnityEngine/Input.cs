// Stand-in for Unity's Input (mouse and touch): the Player feeds press/release events, one
// button change per frame (a release elsewhere moves there first), so a press is Down in one frame and Up in a later one.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		private struct PointerEvent
		{
			public bool press;
			public bool release;
			public Vector3 position;
		}

		private static readonly Queue<PointerEvent> pending = new Queue<PointerEvent>();
		private static Vector3 position;
		private static Vector3 lastPosition;
		private static bool held;
		private static bool downThisFrame;
		private static bool upThisFrame;

		/* ---- fed by the Player; positions in Unity screen pixels, y up from the bottom ---- */

		public static void SimulatePress(float x, float y) { enqueue(true, false, x, y); }
		public static void SimulateRelease(float x, float y) { enqueue(false, true, x, y); }
		public static void SimulateMove(float x, float y) { enqueue(false, false, x, y); }

		private static void enqueue(bool press, bool release, float x, float y)
		{
			lock (pending) pending.Enqueue(new PointerEvent { press = press, release = release, position = new Vector3(x, y, 0f) });
		}

		// Called by Engine at the start of each frame: applies at most one queued event.
		internal static void beginFrame()
		{
			downThisFrame = false;
			upThisFrame = false;
			lastPosition = position;
			PointerEvent e;
			lock (pending)
			{
				if (pending.Count == 0) return;
				e = pending.Peek();
				// A finger lifted elsewhere first moves there (one frame), then lifts.
				if (e.release && held && (e.position.x != position.x || e.position.y != position.y))
				{
					position = e.position;
					return;
				}
				pending.Dequeue();
			}
			position = e.position;
			if (e.press && !held) { held = true; downThisFrame = true; }
			else if (e.release && held) { held = false; upThisFrame = true; }
		}

		/* ---- Unity API ---- */

		public static Vector3 mousePosition { get { return position; } }

		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && downThisFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && upThisFrame; }

		public static bool anyKey { get { return held; } }
		public static bool multiTouchEnabled { get; set; }

		public static int touchCount { get { return held || upThisFrame ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
			Touch t = new Touch();
			t.fingerId = 0;
			t.position = new Vector2(position.x, position.y);
			t.deltaPosition = new Vector2(position.x - lastPosition.x, position.y - lastPosition.y);
			t.deltaTime = Time.deltaTime;
			t.tapCount = 1;
			if (downThisFrame) t.phase = TouchPhase.Began;
			else if (upThisFrame) t.phase = TouchPhase.Ended;
			else if (position.x != lastPosition.x || position.y != lastPosition.y) t.phase = TouchPhase.Moved;
			else t.phase = TouchPhase.Stationary;
			return t;
		}

		public static Touch[] touches
		{
			get { return touchCount == 0 ? new Touch[0] : new Touch[] { GetTouch(0) }; }
		}
	}
}
