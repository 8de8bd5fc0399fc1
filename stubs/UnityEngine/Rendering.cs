// Stand-in for Unity's renderer types: Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader,
// Texture, Texture2D, Camera, RenderSettings. They only hold their data; nothing is drawn.
using System;
using System.IO;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial { get; set; }

		public Material material
		{
			// Returns the shared material in this stub, so any change shows on every renderer that
			// uses it, unlike Unity, which makes a copy for this renderer on first read.
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			// Returns the shared mesh in this stub, so an edit reaches every filter that uses it,
			// unlike Unity, which gives this filter its own copy on first read.
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public sealed class Mesh : Object
	{
		private Vector3[] verts = new Vector3[0];
		private Vector2[] uvs = new Vector2[0];
		private int[] tris = new int[0];
		private Vector3[] norms = new Vector3[0];
		private Color[] cols = new Color[0];

		public Mesh() { }

		// Like Unity, the arrays are copied in and out.
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		/// <summary>
		/// Setting triangles leaves bounds as they were in this stub, unlike Unity, which
		/// recalculates bounds whenever triangles are assigned.
		/// </summary>
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds { get; private set; }

		public void Clear()
		{
			verts = new Vector3[0];
			uvs = new Vector2[0];
			tris = new int[0];
			norms = new Vector3[0];
			cols = new Color[0];
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Flat quads facing the camera: every normal points back along -z.
		public void RecalculateNormals()
		{
			norms = new Vector3[verts.Length];
			for (int i = 0; i < norms.Length; i++) norms[i] = new Vector3(0f, 0f, -1f);
		}
	}

	public sealed class Shader : Object
	{
		private Shader(string name) { this.name = name; }

		// Every shader name resolves: there is no renderer to miss it.
		public static Shader Find(string name)
		{
			return new Shader(name);
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public byte[] data { get; private set; }

		// Reads the size from the PNG header (JPEG too); the pixels are kept as given.
		public bool LoadImage(byte[] bytes)
		{
			int w, h;
			if (!readSize(bytes, out w, out h)) return false;
			width = w;
			height = h;
			data = bytes;
			return true;
		}

		/// <summary>
		/// Does nothing in this stub; in Unity, Apply uploads changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }

		internal static bool readSize(byte[] b, out int w, out int h)
		{
			w = h = 0;
			if (b == null) return false;
			// PNG: 8-byte signature, then the IHDR chunk with big-endian width and height.
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return true;
			}
			// JPEG: walk the segments to a start-of-frame marker.
			if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < b.Length)
				{
					if (b[i] != 0xFF) { i++; continue; }
					byte marker = b[i + 1];
					int len = (b[i + 2] << 8) | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (b[i + 5] << 8) | b[i + 6];
						w = (b[i + 7] << 8) | b[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		internal static Texture2D FromFile(string path)
		{
			Texture2D t = new Texture2D(0, 0);
			t.LoadImage(File.ReadAllBytes(path));
			t.name = Path.GetFileNameWithoutExtension(path);
			return t;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}

		public Shader shader { get; set; }
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; } = Vector2.zero;
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		// Legacy Unity 4 names of nearClipPlane/farClipPlane.
		public float near { get; set; } = 0.3f;
		public float far { get; set; } = 1000f;
		public float nearClipPlane { get { return near; } set { near = value; } }
		public float farClipPlane { get { return far; } set { far = value; } }
		public float depth { get; set; }
	}

	public sealed class RenderSettings : Object
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
