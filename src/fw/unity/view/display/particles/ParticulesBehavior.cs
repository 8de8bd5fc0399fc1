/*
 * Base for particle motion rules applied to a linked list of particles. Assigning Head stores the
 * list's first node and runs the subclass init hook at once, so particles are prepared as soon as
 * they are attached. Update advances them one step.
 */
using UnityEngine;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.fw.unity.view.display.particles
{
	public class ParticulesBehavior : NotifDispatcher
	{

		protected Particule head;

		protected float minX;
		protected float maxX;
		protected float minY;
		protected float maxY;

		public int Count;

		public ParticulesBehavior()
		{
		}

		virtual protected void init()
		{
		}

		virtual public void Config()
		{
		}

		virtual public void Update()
		{
		}

		public Particule Head {
			get {
				return head;
			}
			set {
				head = value;
				init();
			}
		}
	}
}
