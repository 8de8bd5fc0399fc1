using UnityEngine;
using System;

namespace com.nordevo.fw.unity.view.display.particles
{
	public class ExplodeBehavior : ParticulesBehavior
	{

		private Vector2 from;
		private float distance;

		public ExplodeBehavior(Vector2 from, float distance)
		{
			this.from = from;
			this.distance = distance;
		}

		override protected void init()
		{
			for(Particule p = head; p != null; p = p.Next) {
				// Targets are uniform in a square of half-side distance around from.
				p.Tx = UnityEngine.Random.Range(from.x - distance, from.x + distance);
				p.Ty = UnityEngine.Random.Range(from.y - distance, from.y + distance);
			}
		}

		override public void Update()
		{
			for(Particule p = head; p != null; p = p.Next) {
				// Position is moved by 80% of the gap to the target, so it
				// settles on the target.
				p.X += (p.Tx - p.X) * 0.8f;
				p.Y += (p.Ty - p.Y) * 0.8f;
			}
		}
	}
}
