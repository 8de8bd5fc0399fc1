/*
 * Holds the server action names as string constants that RemoteActionInfoProvider switches on. A
 * constant's name and its value can differ, for example RACreateAccount is "getToken" and
 * RaGetDistantVersions is "getVersions". Changing a value therefore changes the name under which
 * that action's cost, timeout, stacking and class are looked up.
 */
namespace com.nordevo.project.phonefight.service
{
	public class RemoteActionsList
	{
		public const string RAGetAssetsPackVersion = "getAssetsPackVersion";
		public const string RAGetDbVersion = "getDatabaseVersion";
		public const string RAGetClassifiedMobisIDs = "getClassifiedMobisIDs";
		public const string RAGetDistantMobisDetails = "getDistantMobisDetails";
		public const string RALaunchFight = "launchFight";
		public const string RACreateAccount = "getToken";
		public const string RAGetSkinsDatabase = "getSkinDatabase";
		public const string RACheckAppUpdate = "checkAppUpdate";
		public const string RAIsOnTime = "isOnTime";
		public const string RASendToMobi = "sendToMobi";
		public const string RAGeneric = "generic";
		public const string RASendCreatedTournamentToMobisFriends = "sendCreatedTournament";
        public const string RaUpdateMobiState = "updateMobiState";
        public const string RaUpdateMobiDto = "updateMobiDto";
        public const string RaUpdateUser = "updateUser";
        public const string RaGetDbs = "getDbs";
        public const string RaGetDistantVersions = "getVersions";
        public const string RaGetSmartData = "getSmartData";
	}
}
