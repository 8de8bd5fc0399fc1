/*
 * A read-only unlocking level index plus a settable IsLocked flag.
 */
namespace com.nordevo.project.phonefight.model.common.lockable
{
	public interface IByLevelUnlockable
	{
		int UnlockingLevelIndex {
			get;
		}
		bool IsLocked {
			get;
			set;
		}
	}
}
