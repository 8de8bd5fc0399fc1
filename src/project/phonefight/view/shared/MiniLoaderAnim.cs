/*
 * Wraps a looping loading animation clip in a container that plays on construction unless asked
 * not to; Destroy releases the clip before the container itself.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.shared
{
	public class MiniLoaderAnim : Container
	{

		MovieClip loader;

		public MiniLoaderAnim ():this(true){}

		/// <summary>
		/// With autoPlay false the clip is built and added but stays still until Play is called.
		/// </summary>
		public MiniLoaderAnim (bool autoPlay){

			loader = new MovieClip ("shared_mini_loading_anim_",1,12);
			loader.Exposition = 4;
			loader.Loop = true;

			AddChild (loader);

			if (autoPlay){
				Play ();
			}
		}

		public void Play(){
			loader.Play (0);
		}

		public void Stop(){
			loader.Stop();
		}

		private void animate(Notif n){
			loader.Rotation-=4;
		}

		public override void Destroy ()
		{
			loader.Destroy ();
			base.Destroy ();
		}

		public override float X {
			get {
				return base.X;
			}
			set {
				base.X = value;
			}
		}
		public override float Y {
			get {
				return base.Y;
			}
			set {
				base.Y = value;
			}
		}

	}
}
