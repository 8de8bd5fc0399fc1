// Stand-in for Unity's Resources and TextAsset: Resources.Load reads <app base dir>/Resources/<path>.<ext>.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] content;

		public TextAsset(byte[] content) { this.content = content; }

		public string text { get { return Encoding.UTF8.GetString(content); } }
		public byte[] bytes { get { return content; } }

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		private static readonly string[] textExtensions = { ".xml", ".json", ".txt", ".bytes", ".csv", ".html", ".htm", ".yaml" };
		private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

		public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// null when absent.
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>
		/// Only text and image assets are found here; a request for any other type, such as a
		/// prefab, gives null, unlike Unity.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string basePath = Path.Combine(Root, path.Replace('\\', '/'));
			bool wantText = systemTypeInstance.IsAssignableFrom(typeof(TextAsset));
			bool wantImage = systemTypeInstance.IsAssignableFrom(typeof(Texture2D));
			if (wantImage)
			{
				foreach (string ext in imageExtensions)
				{
					if (File.Exists(basePath + ext)) return Texture2D.FromFile(basePath + ext);
				}
			}
			if (wantText)
			{
				foreach (string ext in textExtensions)
				{
					if (File.Exists(basePath + ext))
					{
						TextAsset t = new TextAsset(File.ReadAllBytes(basePath + ext));
						t.name = Path.GetFileName(path);
						return t;
					}
				}
			}
			return null;
		}

		public static void UnloadAsset(Object assetToUnload) { }
	}
}
