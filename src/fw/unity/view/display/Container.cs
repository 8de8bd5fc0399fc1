using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.fw.unity.view.display
{
	/// <summary>
	/// Display object holding an ordered list of children; later children are drawn in front.
	/// Its bounds are the union of its children's.
	/// </summary>
	public class Container : DisplayObject
	{
		// initialised before the base constructor runs, which already walks the children
		private List<DisplayObject> children = new List<DisplayObject>();

		public Container() : base()
		{
		}

		//-------------------------------
		// children
		//

		public int NumChildren {
			get { return children.Count; }
		}

		public DisplayObject GetChildAt(int index)
		{
			return children[index];
		}

		public void AddChild(DisplayObject child)
		{
			AddChild(child, children.Count);
		}

		/// <summary>
		/// Inserts the child at index (clamped); a child that already has a parent is moved.
		/// </summary>
		public virtual void AddChild(DisplayObject child, int index)
		{
			if (child == null) {
				return;
			}
			if (child.Parent != null) {
				child.Parent.RemoveChild(child);
			}
			if (index < 0) {
				index = 0;
			}
			if (index > children.Count) {
				index = children.Count;
			}
			children.Insert(index, child);
			child.Parent = this;
			child.IsOnScene = IsOnScene;
			Scene.Dirty = true;
		}

		/// <summary>
		/// Returns the removed child, or null when it is not a child of this container.
		/// </summary>
		public DisplayObject RemoveChild(DisplayObject child)
		{
			if (child == null || !children.Remove(child)) {
				return null;
			}
			child.Parent = null;
			child.IsOnScene = false;
			Scene.Dirty = true;
			return child;
		}

		public DisplayObject RemoveChild(int index)
		{
			return RemoveChild(children[index]);
		}

		public void RemoveChildren()
		{
			while (children.Count > 0) {
				RemoveChild(children[children.Count - 1]);
			}
		}

		public void RemoveChildrenAndDestroy()
		{
			DisplayObject child;
			while (children.Count > 0) {
				child = RemoveChild(children[children.Count - 1]);
				child.Destroy();
			}
		}

		public void SetChildIndex(DisplayObject child, int index)
		{
			if (!children.Remove(child)) {
				return;
			}
			if (index < 0) {
				index = 0;
			}
			if (index > children.Count) {
				index = children.Count;
			}
			children.Insert(index, child);
			Scene.Dirty = true;
		}

		//-------------------------------
		// propagation to children
		//

		public override bool IsOnScene {
			get { return base.IsOnScene; }
			set {
				base.IsOnScene = value;
				for (int i = 0; i < children.Count; i++) {
					children[i].IsOnScene = value;
				}
			}
		}

		internal override void updateWorld()
		{
			base.updateWorld();
			for (int i = 0; i < children.Count; i++) {
				children[i].updateWorld();
			}
		}

		internal override void updateActive()
		{
			base.updateActive();
			for (int i = 0; i < children.Count; i++) {
				children[i].updateActive();
			}
		}

		internal override Rect getLocalBounds()
		{
			if (children.Count == 0) {
				return new Rect(0f, 0f, 0f, 0f);
			}
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			Rect b;
			for (int i = 0; i < children.Count; i++) {
				b = children[i].getBoundsInParent();
				if (b.x < minX) minX = b.x;
				if (b.y < minY) minY = b.y;
				if (b.x + b.width > maxX) maxX = b.x + b.width;
				if (b.y + b.height > maxY) maxY = b.y + b.height;
			}
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		//-------------------------------
		// clean up
		//

		/// <summary>
		/// Destroys the children still attached, then the container itself.
		/// </summary>
		public override void Destroy()
		{
			if (destroyed) {
				return;
			}
			RemoveChildrenAndDestroy();
			base.Destroy();
		}

		protected override void releaseToPool()
		{
			Pools.Container.Release(this);
		}
	}
}
