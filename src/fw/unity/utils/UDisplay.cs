using UnityEngine;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.utils
{
	/// <summary>
	/// Layout helpers moving a target relative to a reference, both in the same container (or
	/// the reference being an ancestor of the target, which then uses the reference's own
	/// space). Y goes up: Top is the high edge. They return the target so that a call can be
	/// followed by a nudge, e.g. <c>UDisplay.align(a, b, DisplayAlign.Top).Y += 4</c>.
	/// align: inside the reference (Left/Right/Top/Bottom centre the other axis); juxt: next to
	/// the reference, outside it (the other axis centred); the H and V forms move one axis only.
	/// </summary>
	public static class UDisplay
	{
		public static DisplayObject align(DisplayObject target, DisplayObject reference)
		{
			return align(target, reference, DisplayAlign.Center);
		}

		public static DisplayObject align(DisplayObject target, DisplayObject reference, DisplayAlign how)
		{
			Rect r = referenceRect(target, reference);
			Rect t = target.getBoundsInParent();
			moveX(target, t, alignedX(r, t, hAlign(how)));
			moveY(target, t, alignedY(r, t, vAlign(how)));
			return target;
		}

		public static DisplayObject alignH(DisplayObject target, DisplayObject reference)
		{
			return alignH(target, reference, DisplayAlign.Center);
		}

		public static DisplayObject alignH(DisplayObject target, DisplayObject reference, DisplayAlign how)
		{
			Rect r = referenceRect(target, reference);
			Rect t = target.getBoundsInParent();
			moveX(target, t, alignedX(r, t, hAlign(how)));
			return target;
		}

		public static DisplayObject alignV(DisplayObject target, DisplayObject reference)
		{
			return alignV(target, reference, DisplayAlign.Center);
		}

		public static DisplayObject alignV(DisplayObject target, DisplayObject reference, DisplayAlign how)
		{
			Rect r = referenceRect(target, reference);
			Rect t = target.getBoundsInParent();
			moveY(target, t, alignedY(r, t, vAlign(how)));
			return target;
		}

		public static DisplayObject juxt(DisplayObject target, DisplayObject reference, DisplayAlign how)
		{
			Rect r = referenceRect(target, reference);
			Rect t = target.getBoundsInParent();
			int h = hAlign(how);
			int v = vAlign(how);
			moveX(target, t, h == 0 ? alignedX(r, t, 0) : juxtX(r, t, h));
			moveY(target, t, v == 0 ? alignedY(r, t, 0) : juxtY(r, t, v));
			return target;
		}

		public static DisplayObject juxtH(DisplayObject target, DisplayObject reference, DisplayAlign how)
		{
			Rect r = referenceRect(target, reference);
			Rect t = target.getBoundsInParent();
			moveX(target, t, juxtX(r, t, hAlign(how)));
			return target;
		}

		public static DisplayObject juxtV(DisplayObject target, DisplayObject reference, DisplayAlign how)
		{
			Rect r = referenceRect(target, reference);
			Rect t = target.getBoundsInParent();
			moveY(target, t, juxtY(r, t, vAlign(how)));
			return target;
		}

		//-------------------------------
		// internals
		//

		/// <summary>
		/// -1 left, 1 right, 0 centre.
		/// </summary>
		private static int hAlign(DisplayAlign how)
		{
			switch (how) {
				case DisplayAlign.Left:
				case DisplayAlign.TopLeft:
				case DisplayAlign.BottomLeft:
					return -1;
				case DisplayAlign.Right:
				case DisplayAlign.TopRight:
				case DisplayAlign.BottomRight:
					return 1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// -1 bottom, 1 top, 0 centre.
		/// </summary>
		private static int vAlign(DisplayAlign how)
		{
			switch (how) {
				case DisplayAlign.Bottom:
				case DisplayAlign.BottomLeft:
				case DisplayAlign.BottomRight:
					return -1;
				case DisplayAlign.Top:
				case DisplayAlign.TopLeft:
				case DisplayAlign.TopRight:
					return 1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// The reference's box in the target's parent space: its own bounds when it is an
		/// ancestor of the target, its bounds in its parent otherwise.
		/// </summary>
		private static Rect referenceRect(DisplayObject target, DisplayObject reference)
		{
			for (DisplayObject p = target.Parent; p != null; p = p.Parent) {
				if (p == reference) {
					return reference.getLocalBounds();
				}
			}
			return reference.getBoundsInParent();
		}

		private static float alignedX(Rect r, Rect t, int h)
		{
			if (h < 0) return r.x;
			if (h > 0) return r.x + r.width - t.width;
			return r.x + (r.width - t.width) * 0.5f;
		}

		private static float alignedY(Rect r, Rect t, int v)
		{
			if (v < 0) return r.y;
			if (v > 0) return r.y + r.height - t.height;
			return r.y + (r.height - t.height) * 0.5f;
		}

		private static float juxtX(Rect r, Rect t, int h)
		{
			return h < 0 ? r.x - t.width : r.x + r.width;
		}

		private static float juxtY(Rect r, Rect t, int v)
		{
			return v < 0 ? r.y - t.height : r.y + r.height;
		}

		/// <summary>
		/// Moves the target so that the left edge of its box goes to left.
		/// </summary>
		private static void moveX(DisplayObject target, Rect t, float left)
		{
			target.X += left - t.x;
		}

		private static void moveY(DisplayObject target, Rect t, float bottom)
		{
			target.Y += bottom - t.y;
		}
	}
}
