/*
 * Caches shaders looked up by name, whose fields stay null until Init runs.
 */
using UnityEngine;

namespace com.nordevo.fw.unity.view.display.shaders
{
	public class Shaders
	{
		
		public static Shader AlphaSelfIllum;

		public Shaders ()
		{
		}
	
		public static void Init()
		{
            AlphaSelfIllum = Shader.Find("My Shaders/AlphaSelfIllum");
		}
	}
}
