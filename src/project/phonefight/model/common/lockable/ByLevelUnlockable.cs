/*
 * Decides locking from the current mobi level and a manual unlock flag. It sends Notif.CHANGE only
 * when that flag actually changes.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.model.common.lockable
{
public class ByLevelUnlockable : NotifDispatcher, IByLevelUnlockable
{
	protected int unlockingLevel;
	protected bool isUnlocked;
	
	public ByLevelUnlockable()
	{
	}
	
	public virtual bool IsLocked
	{
		get 
		{ 
			// With no mobi state, the item reads as unlocked.
			if (mobiState == null)
				return false;
			
			// For example, with unlockingLevel 4, LevelIndex 3 falls through to the flag, while
			// LevelIndex 4 or 5 unlocks whatever the flag says.
			if (mobiState.LevelIndex >= unlockingLevel)
				return false;
			
			return !isUnlocked;
		}
		
		set 
		{
			// pas de changement
			if (isUnlocked == !value)
				return;
			
			// Only the flag changes here. Once the level is reached, setting true still leaves the
			// getter returning false.
			isUnlocked = !value;
			
			DispatchNotif(new Notif(Notif.CHANGE));	
		}
	}
	
	public virtual int UnlockingLevelIndex
	{
		get { return unlockingLevel; }
	}

	
	protected DbManager dbManager
	{
		get { return MainScene.Scene.DbManager; }		
	}

	
	protected MobiState mobiState
	{
		get { return MainScene.Scene.MobiManager.MobiState; }
	}
}
}
