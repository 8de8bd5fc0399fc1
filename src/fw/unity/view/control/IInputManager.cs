/*
 * Input manager contract with a single parameterless Update method.
 */
namespace com.nordevo.fw.unity.view.control
{
	public interface IInputManager
	{
		void Update ();
	}
}
