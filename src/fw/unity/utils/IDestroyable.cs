/*
 * Contract for objects that expose one parameterless Destroy method.
 */
namespace com.nordevo.fw.unity.utils
{
	public interface IDestroyable
	{
		void Destroy ();
	}
}
