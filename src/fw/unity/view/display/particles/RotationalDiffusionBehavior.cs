/*
 * Sends particles outward from the origin in random directions, at random speeds and scales,
 * moving each by its velocity on every Update. A particle leaving the ±MainScene.WIDTH by
 * ±MainScene.HEIGHT area is either relaunched from the origin or marked killed, depending on the
 * infinite flag.
 */
using UnityEngine;
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight;

namespace com.nordevo.fw.unity.view.display.particles
{
	public class RotationalDiffusionBehavior : ParticulesBehavior
	{

		private bool infinite;

		public RotationalDiffusionBehavior(bool infinite)
		{
			this.infinite = infinite;
		}

		override protected void init()
		{
			for(Particule p = Head; p != null; p = p.Next) {
				reset(p);
			}
		}

		private void reset(Particule p)
		{
			float rad = UnityEngine.Random.Range(0f, 360f);
			float vel = UnityEngine.Random.Range(5.5f, 20);
			float scale = UnityEngine.Random.Range(0.2f, 1);
			p.X = 0;
			p.Y = 0;
			p.ScaleX = scale;
			p.ScaleY = scale;
			p.Vx = Mathf.Cos(rad) * vel;
			p.Vy = Mathf.Sin(rad) * vel;
		}

		override public void Update()
		{
			Particule p = head;
			// Stays true only if no particle was live at the start of this pass. A particle killed
			// during the pass still counts as live, so COMPLETE comes on the following call and
			// again on each call after that, and at once for an empty list.
			bool killed = true;
			for(; p != null; p = p.Next) {
				if(p.Killed == false) {
					p.X += p.Vx;
					p.Y += p.Vy;
					if(p.X < -MainScene.WIDTH || p.X > MainScene.WIDTH || p.Y < -MainScene.HEIGHT || p.Y > MainScene.HEIGHT) {
						if(infinite) {
							reset(p);
						} else {
							p.Killed = true;
						}
					}
					killed = false;
				}
			}
			if(killed) {
				DispatchNotif(new Notif(Notif.COMPLETE));
			}
		}
	}
}
