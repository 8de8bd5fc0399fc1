/*
 * Caches one ColorMaterial per RGBA value in a lazily created singleton, so repeated requests for
 * the same colour return the same material instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.nordevo.fw.unity.view.display.materials
{
	/// <summary>
	/// Keeps one ColorMaterial per colour, so shapes of the same colour share their material.
	/// </summary>
	public class ColorMaterialManager
	{
		private static ColorMaterialManager instance;

		private Dictionary<string, ColorMaterial> materials;

		private ColorMaterialManager()
		{
			materials = new Dictionary<string, ColorMaterial>();
		}

		public static ColorMaterialManager GetInstance()
		{
			if (instance == null) {
				instance = new ColorMaterialManager();
			}
			return instance;
		}

		public ColorMaterial GetMaterial(Color color)
		{
			// The key joins the four float channels as text, so colours equal in every channel
			// share a material; e.g. (1, 0, 0, 1) gives "1|0|0|1".
			string key = color.r + "|" + color.g + "|" + color.b + "|" + color.a;
			ColorMaterial material;
			if (!materials.TryGetValue(key, out material)) {
				material = new ColorMaterial(color);
				materials.Add(key, material);
			}
			return material;
		}
	}
}
