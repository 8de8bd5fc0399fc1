/*
 * Computes points that fight bubbles move toward, each lying r away from a reference point, either
 * straight outward from the screen center or at a random angle.
 */
using System;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.fights.interactions
{
    public class FightBubbleMove
    {
		public float X;
		public float Y;

		public FightBubbleMove (float x, float y)
		{
			X = x;
			Y = y;
		}

		public static float oX = MainScene.WIDTH / 2;
		public static float oY = MainScene.HEIGHT / 2;
		public static float r = utils.MobiDisplay.Get (1400);
		/// <summary>
		/// Keeps the direction from the center to (x, y) and puts the result r from the center; a
		/// point right of center gives (oX + r, oY).
		/// </summary>
		public static FightBubbleMove GetExitMove (float x, float y)
		{
			float a = Mathf.Atan2 (y - oY, x - oX);
			float xr = Mathf.Cos (a) * r + oX;
			float yr = Mathf.Sin (a) * r + oY;
			return new FightBubbleMove (xr, yr);
		}

		public static FightBubbleMove GetRandomMove (float x0, float y0)
		{
			// The angle is in [π/2, π], so cos ≤ 0 and sin ≥ 0: the move goes left and toward
			// higher y.
			float a = UnityEngine.Random.Range (0f, Mathf.PI * 0.5f) + Mathf.PI * 0.5f;
			float x = x0 + Mathf.Cos (a) * r;
			float y = y0 + Mathf.Sin (a) * r;
			return new FightBubbleMove (x, y);
		}

		public static FightBubbleMove GetRandomMove ()
		{
			return GetRandomMove (MainScene.WIDTH, 0f);
		}
    }
}
