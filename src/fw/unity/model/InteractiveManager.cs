using System.Collections.Generic;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.model
{
	/// <summary>
	/// The interactive objects of the scene, top-most first, used for hit testing. The list is
	/// rebuilt from the display tree when Dirty (children, visibility, interactivity or Z
	/// changed): only objects whose ancestors are all visible are kept, ordered by the Z that
	/// Scene.sortZ gave them (a container counts with its nearest descendant, after the
	/// interactive objects it holds).
	/// </summary>
	public class InteractiveManager
	{
		private static InteractiveManager instance;

		private Scene scene;
		private bool dirty = true;
		private List<DisplayObject> objects = new List<DisplayObject>();

		private class Entry
		{
			public DisplayObject Obj;
			public float Z;
			public int Depth;
			public int Order;
		}

		private InteractiveManager()
		{
		}

		public static InteractiveManager Instance {
			get {
				if (instance == null) {
					instance = new InteractiveManager();
				}
				return instance;
			}
		}

		public Scene Scene {
			get { return scene; }
			set {
				scene = value;
				dirty = true;
			}
		}

		public bool Dirty {
			get { return dirty; }
			set { dirty = value; }
		}

		/// <summary>
		/// Interactive objects, top-most first.
		/// </summary>
		public List<DisplayObject> Objects {
			get {
				if (dirty) {
					refresh();
				}
				return objects;
			}
		}

		/// <summary>
		/// Interactive objects under the world (screen pixel) point, top-most first.
		/// </summary>
		public List<DisplayObject> GetObjectsUnder(float x, float y)
		{
			List<DisplayObject> list = Objects;
			List<DisplayObject> hits = new List<DisplayObject>();
			for (int i = 0; i < list.Count; i++) {
				if (list[i].HitTest(x, y)) {
					hits.Add(list[i]);
				}
			}
			return hits;
		}

		private void refresh()
		{
			dirty = false;
			objects = new List<DisplayObject>();
			if (scene == null) {
				return;
			}
			List<Entry> entries = new List<Entry>();
			int order = 0;
			collect(scene, 0, entries, ref order);
			entries.Sort(compare);
			for (int i = 0; i < entries.Count; i++) {
				objects.Add(entries[i].Obj);
			}
			// a container counts with its nearest descendant, yet what it holds comes before it:
			// it goes right after the last of its interactive descendants
			for (int i = 0; i < objects.Count; ) {
				int last = -1;
				if (objects[i] is Container) {
					for (int j = i + 1; j < objects.Count; j++) {
						if (holds(objects[i], objects[j])) {
							last = j;
						}
					}
				}
				if (last < 0) {
					i++;
					continue;
				}
				DisplayObject container = objects[i];
				objects.RemoveAt(i);
				objects.Insert(last, container);
			}
		}

		private static bool holds(DisplayObject container, DisplayObject obj)
		{
			for (DisplayObject p = obj.Parent; p != null; p = p.Parent) {
				if (p == container) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Walks the visible tree; returns the lowest Z of the subtree.
		/// </summary>
		private float collect(DisplayObject obj, int depth, List<Entry> entries, ref int order)
		{
			Container container = obj as Container;
			float minZ = container != null ? float.MaxValue : obj.Z;
			if (container != null) {
				for (int i = 0; i < container.NumChildren; i++) {
					DisplayObject child = container.GetChildAt(i);
					if (!child.Visible) {
						continue;
					}
					float childZ = collect(child, depth + 1, entries, ref order);
					if (childZ < minZ) {
						minZ = childZ;
					}
				}
			}
			Shape shape = obj as Shape;
			if (obj.Interactive || (shape != null && shape.AlwaysInteractive)) {
				Entry e = new Entry();
				e.Obj = obj;
				e.Z = minZ;
				e.Depth = depth;
				e.Order = order;
				entries.Add(e);
			}
			order++;
			return minZ;
		}

		/// <summary>
		/// Lower Z first (nearer the camera); on a tie the deeper, then the later drawn object.
		/// </summary>
		private static int compare(Entry a, Entry b)
		{
			if (a.Z != b.Z) {
				return a.Z < b.Z ? -1 : 1;
			}
			if (a.Depth != b.Depth) {
				return a.Depth > b.Depth ? -1 : 1;
			}
			return b.Order.CompareTo(a.Order);
		}
	}
}
