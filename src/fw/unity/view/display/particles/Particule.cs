namespace com.nordevo.fw.unity.view.display.particles
{
	/// <summary>
	/// One particle of a ParticulesEmitter: a sprite centred on (X, Y) in the emitter, plus the
	/// target, velocity and state fields that the behaviours use. Particles form a linked list
	/// through Next.
	/// </summary>
	public class Particule
	{
		private Shape shape;
		private Particule next;
		private float id;
		private float x;
		private float y;
		private bool killed;

		public float Tx;
		public float Ty;
		public float Vx;
		public float Vy;

		internal Particule(Shape shape, float id, Particule next)
		{
			this.shape = shape;
			this.id = id;
			this.next = next;
			place();
		}

		public Particule Next {
			get { return next; }
		}

		/// <summary>
		/// Rank of the particle in the emitter (0 for the first).
		/// </summary>
		public float Id {
			get { return id; }
		}

		public float X {
			get { return x; }
			set {
				x = value;
				place();
			}
		}

		public float Y {
			get { return y; }
			set {
				y = value;
				place();
			}
		}

		public float ScaleX {
			set {
				shape.ScaleX = value;
				place();
			}
		}

		public float ScaleY {
			set {
				shape.ScaleY = value;
				place();
			}
		}

		/// <summary>
		/// A killed particle is hidden.
		/// </summary>
		public bool Killed {
			get { return killed; }
			set {
				killed = value;
				shape.Visible = !value;
			}
		}

		private void place()
		{
			shape.X = x - shape.Width * 0.5f;
			shape.Y = y - shape.Height * 0.5f;
		}
	}
}
