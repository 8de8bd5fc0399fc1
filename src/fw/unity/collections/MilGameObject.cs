/*
 * Pooled wrapper around a GameObject that carries a MeshRenderer, a MeshFilter and its own Mesh,
 * all set up once while the base constructor runs. Clear blanks the mesh, material, name and
 * transform so an instance can be reused; Destroy either clears it and hands it back to
 * Pools.MilGameObject or, for unpooled instances, destroys the Unity objects.
 */
using UnityEngine;

using com.nordevo.fw;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.fw.unity.collections
{
	public class MilGameObject : MilPooledObject<GameObject>
	{
		private Mesh mesh;
		private MeshRenderer renderer;
		private MeshFilter filter;

		/// <summary>
		/// Position, LocalScale, Rotation and EulerAngles are struct copies taken in setup; Clear
		/// edits these copies and writes them back through Transform.
		/// </summary>
		public Transform Transform;
		public Vector3 Position;
		public Vector3 LocalScale;
		public Quaternion Rotation;
		public Vector3 EulerAngles;

		public MilGameObject() { }

		protected override void setup() {
			// Fresh objects start inactive and named free.
			finalObject.active = false;
			finalObject.name = "free";
			Transform = finalObject.transform;
			Position = finalObject.transform.position;
			LocalScale = finalObject.transform.localScale;
			Rotation = finalObject.transform.rotation;
			EulerAngles = finalObject.transform.rotation.eulerAngles;
			renderer = (MeshRenderer) finalObject.AddComponent(typeof(MeshRenderer));
			filter = (MeshFilter) finalObject.AddComponent(typeof(MeshFilter));
			mesh = new Mesh();
			filter.sharedMesh = mesh;
		}

		public void Clear() {
			finalObject.name = "released ";
			renderer.sharedMaterial = null;
			mesh.Clear();
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();

			// Only x and y are reset; the z written back for position and scale is whatever the
			// cached field holds, not re-read from the transform.
			Position.x = 0f;
			Position.y = 0f;
			Transform.position = Position;

			LocalScale.x = 1f;
			LocalScale.y = 1f;
			Transform.localScale = LocalScale;

			EulerAngles.x = 0f;
			EulerAngles.y = 0f;
			EulerAngles.z = 0f;
			Rotation.eulerAngles = EulerAngles;
			Rotation.x = 0f;
			Rotation.y = 0f;
			Rotation.z = 0f;
			Transform.rotation = Rotation;
		}

		/// <summary>
		/// Overrides PooledObject.Destroy, so calls made through a PooledObject reference (as
		/// Pool.Release makes) reach this method.
		/// </summary>
		public override void Destroy() {
			if (Pools.ShouldCancelDestroy(this)) return;

			// base.Destroy sets Cleared before Release, which matters because Pool.Release stacks
			// only cleared objects and would otherwise call Destroy again.
			if (Pooled) {
				Clear();
				base.Destroy();
				Pools.MilGameObject.Release(this);
			} else {
				UnityEngine.Object.Destroy(renderer);
				renderer = null;
				UnityEngine.Object.Destroy(finalObject);
				finalObject = null;
				UnityEngine.Object.Destroy(filter);
				filter = null;
				if (mesh != null) mesh.Clear();
				UnityEngine.Object.Destroy(mesh);
				mesh = null;
				base.Destroy();
			}
		}
	}
}
