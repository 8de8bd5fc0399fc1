/*
 * Wraps a new material built on the shared AlphaSelfIllum shader and tinted with the given color.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display.shaders;

namespace com.nordevo.fw.unity.view.display.materials
{
	public class ColorMaterial 
	{
		public Material Mat;

		public ColorMaterial (Color color)
		{
			Mat = new Material(Shaders.AlphaSelfIllum);
            Mat.color = color;
		}
	}
}
