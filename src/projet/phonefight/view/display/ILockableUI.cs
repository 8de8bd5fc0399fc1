
/*
 * Contract for UI that is locked or unlocked through one boolean flag.
 */
namespace com.nordevo.projet.phonefight.view.display
{
	public interface ILockableUI
	{

		void LockUI (bool isLocked);
	}
}
