/*
 * Holds a particle's width, height and texture UV rectangle.
 */
using UnityEngine;

namespace com.nordevo.fw.unity.view.display.particles
{
	public class ParticuleData
	{


		public float Width;
		public float Height;
		public Rect UVs;

		public ParticuleData()
		{
		}
	}
}
