using System.Collections.Generic;
using UnityEngine;

namespace com.nordevo.fw.unity.view.display
{
	/// <summary>
	/// Display object drawn with the mesh and material of its GameObject. The mesh is built in
	/// world (screen) coordinates from objectPosition/objectScale, the GameObject only carries Z.
	/// </summary>
	public class ContentObject : DisplayObject
	{
		protected Material material;
		/// <summary>
		/// Shift of the drawn content from the object's origin, in local pixels.
		/// </summary>
		protected Vector3 offset;

		public ContentObject() : base()
		{
		}

		/// <summary>
		/// The mesh of the current GameObject (null once the object is destroyed).
		/// </summary>
		protected Mesh mesh {
			get {
				if (go == null) {
					return null;
				}
				return ((MeshFilter)go.FinalObject.GetComponent(typeof(MeshFilter))).sharedMesh;
			}
		}

		/// <summary>
		/// World position of the object's origin.
		/// </summary>
		protected Vector3 objectPosition {
			get { return new Vector3(worldX, worldY, 0f); }
		}

		/// <summary>
		/// World scale of the object.
		/// </summary>
		protected Vector3 objectScale {
			get { return new Vector3(worldScaleX, worldScaleY, 1f); }
		}

		/// <summary>
		/// Puts the current material on the GameObject's renderer.
		/// </summary>
		protected void updateMaterial()
		{
			if (go == null) {
				return;
			}
			((MeshRenderer)go.FinalObject.GetComponent(typeof(MeshRenderer))).sharedMaterial = material;
		}

		protected override void onWorldChanged()
		{
			buildMesh();
		}

		/// <summary>
		/// Rebuilds the mesh from the current geometry; subclasses describe their quads here.
		/// </summary>
		protected virtual void buildMesh()
		{
		}

		/// <summary>
		/// Fills the mesh with one quad per rect (local pixels, shifted by offset), mapped to
		/// world coordinates. Each uv rect holds its left/bottom edges in x/y and its right/top
		/// edges in width/height.
		/// </summary>
		internal void setQuads(List<Rect> rects, List<Rect> uvRects)
		{
			Mesh m = mesh;
			if (m == null) {
				return;
			}
			m.Clear();
			int n = rects.Count;
			if (n == 0) {
				return;
			}
			Vector3[] vertices = new Vector3[n * 4];
			Vector2[] uv = new Vector2[n * 4];
			int[] triangles = new int[n * 6];
			Rect r, u;
			Vector2 p;
			for (int i = 0; i < n; i++) {
				r = rects[i];
				u = uvRects[i];
				float x0 = r.x + offset.x;
				float y0 = r.y + offset.y;
				float x1 = x0 + r.width;
				float y1 = y0 + r.height;
				int v = i * 4;

				p = LocalToWorld(x0, y0);
				vertices[v] = new Vector3(p.x, p.y, 0f);
				uv[v] = new Vector2(u.x, u.y);

				p = LocalToWorld(x0, y1);
				vertices[v + 1] = new Vector3(p.x, p.y, 0f);
				uv[v + 1] = new Vector2(u.x, u.height);

				p = LocalToWorld(x1, y1);
				vertices[v + 2] = new Vector3(p.x, p.y, 0f);
				uv[v + 2] = new Vector2(u.width, u.height);

				p = LocalToWorld(x1, y0);
				vertices[v + 3] = new Vector3(p.x, p.y, 0f);
				uv[v + 3] = new Vector2(u.width, u.y);

				int t = i * 6;
				triangles[t] = v;
				triangles[t + 1] = v + 1;
				triangles[t + 2] = v + 2;
				triangles[t + 3] = v;
				triangles[t + 4] = v + 2;
				triangles[t + 5] = v + 3;
			}
			m.vertices = vertices;
			m.uv = uv;
			m.triangles = triangles;
			m.RecalculateNormals();
		}
	}
}
