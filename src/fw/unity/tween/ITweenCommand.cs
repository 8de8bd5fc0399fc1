/*
 * Tween callback contract: Execute, Dispose and a settable DisplayObject Target.
 */
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween
{
	public interface ITweenCommand
	{
		void Execute ();

		void Dispose ();

		DisplayObject Target {
			get;
			set;
		}
	}
}
