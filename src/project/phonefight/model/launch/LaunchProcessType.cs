/*
 * Launch process kinds: None, UpgradeApp, DbSynchro or PushNotif.
 */
namespace com.nordevo.project.phonefight.model.launch
{
	public enum LaunchProcessType
	{
		None, UpgradeApp, DbSynchro, PushNotif
	}
}
