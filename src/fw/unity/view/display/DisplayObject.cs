using System;
using UnityEngine;
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.view.display
{
	/// <summary>
	/// Node of the display list. Coordinates are in pixels with Y going up (the camera puts the
	/// origin at the bottom-left of the screen); X/Y place the object's origin in its parent.
	/// Each node owns a pooled GameObject whose Z is set by Scene.sortZ; meshes are built in
	/// world (screen) coordinates by ContentObject.
	/// </summary>
	public class DisplayObject : NotifDispatcher
	{
		//-------------------------------
		// vars
		//

		protected Container parent;
		/// <summary>
		/// Unscaled size of the object's own content (sprite frame, colour quad, ...).
		/// </summary>
		protected float width;
		protected float height;

		private string name;
		private float posX;
		private float posY;
		private float z;
		private float scaleX;
		private float scaleY;
		private float rotation;
		private float alpha;
		private bool visible;
		private bool interactive;
		private float forcedZValue;
		private bool forcedZSorting;
		private bool isOnScene;

		// world transform (screen pixels), kept up to date by updateWorld
		internal float worldX;
		internal float worldY;
		internal float worldScaleX;
		internal float worldScaleY;
		internal float worldRotation;
		internal float worldAlpha;
		internal bool worldVisible;

		protected MilGameObject go;

		//-------------------------------
		// constructor
		//

		public DisplayObject() : base()
		{
			initDisplayObject();
		}

		private void initDisplayObject()
		{
			parent = null;
			width = 0f;
			height = 0f;
			name = null;
			posX = 0f;
			posY = 0f;
			z = 0f;
			scaleX = 1f;
			scaleY = 1f;
			rotation = 0f;
			alpha = 1f;
			visible = true;
			interactive = false;
			forcedZValue = 0f;
			forcedZSorting = false;
			isOnScene = false;

			go = Pools.MilGameObject.Create();
			go.Position.z = 0f;
			go.Transform.position = go.Position;

			updateWorld();
			updateActive();
		}

		/// <summary>
		/// Called by the pools on Create: an object coming back from the pool gets a fresh state.
		/// </summary>
		public override void Setup(params object[] objects)
		{
			base.Setup(objects);
			if (go == null) {
				initDisplayObject();
			}
		}

		//-------------------------------
		// position, size, scale, rotation
		//

		public virtual float X {
			get { return posX; }
			set {
				posX = value;
				updateWorld();
			}
		}

		public virtual float Y {
			get { return posY; }
			set {
				posY = value;
				updateWorld();
			}
		}

		/// <summary>
		/// Same as X/Y; used by tweens that move by fractions of a pixel.
		/// </summary>
		public virtual float XFloat {
			get { return posX; }
			set {
				posX = value;
				updateWorld();
			}
		}

		public virtual float YFloat {
			get { return posY; }
			set {
				posY = value;
				updateWorld();
			}
		}

		public int XY {
			set {
				posX = value;
				posY = value;
				updateWorld();
			}
		}

		public void Pos(float x, float y)
		{
			posX = x;
			posY = y;
			updateWorld();
		}

		/// <summary>
		/// Size in the parent's space: the local bounds times the absolute scale. Setting it
		/// changes the scale (keeping its sign), or the own size when there is nothing to scale.
		/// </summary>
		public virtual float Width {
			get { return getLocalBounds().width * Mathf.Abs(scaleX); }
			set {
				float w = getLocalBounds().width;
				if (w == 0f) {
					width = value;
					onSizeChanged();
					return;
				}
				ScaleX = (scaleX < 0f ? -1f : 1f) * value / w;
			}
		}

		public virtual float Height {
			get { return getLocalBounds().height * Mathf.Abs(scaleY); }
			set {
				float h = getLocalBounds().height;
				if (h == 0f) {
					height = value;
					onSizeChanged();
					return;
				}
				ScaleY = (scaleY < 0f ? -1f : 1f) * value / h;
			}
		}

		public virtual float HeightFloat {
			get { return Height; }
			set { Height = value; }
		}

		public float ScaleX {
			get { return scaleX; }
			set {
				scaleX = value;
				updateWorld();
			}
		}

		public float ScaleY {
			get { return scaleY; }
			set {
				scaleY = value;
				updateWorld();
			}
		}

		public float Scale {
			get { return scaleX; }
			set {
				scaleX = value;
				scaleY = value;
				updateWorld();
			}
		}

		/// <summary>
		/// Degrees, counter-clockwise (Unity's Z rotation).
		/// </summary>
		public float Rotation {
			get { return rotation; }
			set {
				rotation = value;
				updateWorld();
			}
		}

		/// <summary>
		/// Sum of the positions of this object and its ancestors, the scene excluded.
		/// </summary>
		public float realX {
			get {
				float rx = posX;
				for (DisplayObject p = parent; p != null && !(p is Scene); p = p.parent) {
					rx += p.posX;
				}
				return rx;
			}
		}

		public float realY {
			get {
				float ry = posY;
				for (DisplayObject p = parent; p != null && !(p is Scene); p = p.parent) {
					ry += p.posY;
				}
				return ry;
			}
		}

		public float RealY {
			get { return realY; }
		}

		/// <summary>
		/// Position of the origin in the coordinates of the given scene (scales and rotations of
		/// the ancestors applied).
		/// </summary>
		public float GetRealScaledX(Scene scene)
		{
			return scene.WorldToLocal(worldX, worldY).x;
		}

		public float GetRealScaledY(Scene scene)
		{
			return scene.WorldToLocal(worldX, worldY).y;
		}

		//-------------------------------
		// display state
		//

		public string Name {
			get { return name; }
			set {
				name = value;
				if (go != null) {
					go.FinalObject.name = value;
				}
			}
		}

		public float Alpha {
			get { return alpha; }
			set {
				alpha = value;
				updateActive();
			}
		}

		public bool Visible {
			get { return visible; }
			set {
				if (visible == value) {
					return;
				}
				visible = value;
				updateActive();
				InteractiveManager.Instance.Dirty = true;
			}
		}

		public virtual bool Interactive {
			get { return interactive; }
			set {
				interactive = value;
				InteractiveManager.Instance.Dirty = true;
			}
		}

		/// <summary>
		/// Z of the GameObject, written by Scene.sortZ (lower is nearer the camera).
		/// </summary>
		public float Z {
			get { return z; }
			set {
				z = value;
				if (go != null) {
					go.Position.z = value;
					go.Transform.position = go.Position;
				}
			}
		}

		/// <summary>
		/// Setting a forced Z takes the object (and its subtree) out of the running Z order.
		/// </summary>
		public float ForcedZValue {
			get { return forcedZValue; }
			set {
				forcedZValue = value;
				forcedZSorting = true;
				Scene.Dirty = true;
			}
		}

		public bool ForcedZSorting {
			get { return forcedZSorting; }
		}

		public virtual Container Parent {
			get { return parent; }
			internal set {
				parent = value;
				updateWorld();
				updateActive();
			}
		}

		public virtual bool IsOnScene {
			get { return isOnScene; }
			set {
				isOnScene = value;
				updateActive();
			}
		}

		//-------------------------------
		// layout helpers (see UDisplay)
		//

		public DisplayObject Align(DisplayObject reference, DisplayAlign how)
		{
			return UDisplay.align(this, reference, how);
		}

		public DisplayObject align(DisplayObject reference, DisplayAlign how)
		{
			return UDisplay.align(this, reference, how);
		}

		public DisplayObject AlignV(DisplayObject reference, DisplayAlign how)
		{
			return UDisplay.alignV(this, reference, how);
		}

		public DisplayObject Juxt(DisplayObject reference, DisplayAlign how)
		{
			return UDisplay.juxt(this, reference, how);
		}

		public DisplayObject juxt(DisplayObject reference, DisplayAlign how)
		{
			return UDisplay.juxt(this, reference, how);
		}

		//-------------------------------
		// bounds, transforms, hit test
		//

		/// <summary>
		/// Bounds of the content in the object's own coordinates (before its scale).
		/// </summary>
		internal virtual Rect getLocalBounds()
		{
			return new Rect(0f, 0f, width, height);
		}

		/// <summary>
		/// Local bounds mapped through X/Y, scale and rotation: the box the object covers in its
		/// parent's coordinates.
		/// </summary>
		internal Rect getBoundsInParent()
		{
			Rect b = getLocalBounds();
			float rad = rotation * Mathf.PI / 180f;
			float cos = Mathf.Cos(rad);
			float sin = Mathf.Sin(rad);
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = 0; i < 4; i++) {
				float lx = (i == 0 || i == 1) ? b.x : b.x + b.width;
				float ly = (i == 0 || i == 3) ? b.y : b.y + b.height;
				lx *= scaleX;
				ly *= scaleY;
				float px = posX + lx * cos - ly * sin;
				float py = posY + lx * sin + ly * cos;
				if (px < minX) minX = px;
				if (px > maxX) maxX = px;
				if (py < minY) minY = py;
				if (py > maxY) maxY = py;
			}
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Maps a local point to world (screen pixel) coordinates.
		/// </summary>
		internal Vector2 LocalToWorld(float lx, float ly)
		{
			float rad = worldRotation * Mathf.PI / 180f;
			float cos = Mathf.Cos(rad);
			float sin = Mathf.Sin(rad);
			lx *= worldScaleX;
			ly *= worldScaleY;
			return new Vector2(worldX + lx * cos - ly * sin, worldY + lx * sin + ly * cos);
		}

		/// <summary>
		/// Maps a world (screen pixel) point to local coordinates.
		/// </summary>
		internal Vector2 WorldToLocal(float wx, float wy)
		{
			float rad = -worldRotation * Mathf.PI / 180f;
			float cos = Mathf.Cos(rad);
			float sin = Mathf.Sin(rad);
			float dx = wx - worldX;
			float dy = wy - worldY;
			float lx = dx * cos - dy * sin;
			float ly = dx * sin + dy * cos;
			return new Vector2(worldScaleX == 0f ? 0f : lx / worldScaleX, worldScaleY == 0f ? 0f : ly / worldScaleY);
		}

		/// <summary>
		/// True when the world point lies inside the object's local bounds.
		/// </summary>
		internal bool HitTest(float wx, float wy)
		{
			if (worldScaleX == 0f || worldScaleY == 0f) {
				return false;
			}
			Vector2 l = WorldToLocal(wx, wy);
			Rect b = getLocalBounds();
			return l.x >= b.x && l.x <= b.x + b.width && l.y >= b.y && l.y <= b.y + b.height;
		}

		/// <summary>
		/// Recomputes the world transform from the parent's, then lets subclasses rebuild what
		/// depends on it (meshes, children).
		/// </summary>
		internal virtual void updateWorld()
		{
			if (parent == null) {
				worldX = posX;
				worldY = posY;
				worldScaleX = scaleX;
				worldScaleY = scaleY;
				worldRotation = rotation;
			} else {
				float rad = parent.worldRotation * Mathf.PI / 180f;
				float cos = Mathf.Cos(rad);
				float sin = Mathf.Sin(rad);
				float lx = posX * parent.worldScaleX;
				float ly = posY * parent.worldScaleY;
				worldX = parent.worldX + lx * cos - ly * sin;
				worldY = parent.worldY + lx * sin + ly * cos;
				worldScaleX = parent.worldScaleX * scaleX;
				worldScaleY = parent.worldScaleY * scaleY;
				worldRotation = parent.worldRotation + rotation;
			}
			onWorldChanged();
		}

		/// <summary>
		/// Recomputes the inherited visibility and alpha; the GameObject is active only when the
		/// object and all its ancestors are visible and it is on the scene.
		/// </summary>
		internal virtual void updateActive()
		{
			worldVisible = visible && (parent == null || parent.worldVisible);
			worldAlpha = alpha * (parent == null ? 1f : parent.worldAlpha);
			if (go != null) {
				go.FinalObject.active = worldVisible && isOnScene;
			}
		}

		protected virtual void onWorldChanged()
		{
		}

		/// <summary>
		/// Called when the own size changes without a scale change.
		/// </summary>
		protected virtual void onSizeChanged()
		{
		}

		//-------------------------------
		// clean up
		//

		/// <summary>
		/// Stops its tweens, detaches the object from its parent, drops its listeners, gives its
		/// GameObject back and, for a pooled object, returns it to its pool.
		/// </summary>
		public override void Destroy()
		{
			if (destroyed) {
				return;
			}
			if (Scene.DefaultScene != null) {
				com.nordevo.fw.unity.tween.Tween.KillTweensOf(this);
			}
			if (parent != null) {
				parent.RemoveChild(this);
			}
			base.Destroy();
			if (go != null) {
				go.Destroy();
				go = null;
			}
			if (pooled) {
				releaseToPool();
			}
		}

		protected virtual void releaseToPool()
		{
			Pools.DisplayObject.Release(this);
		}
	}
}
