/*
 * Keeps the locally stored database and asset-pack versions in step with the versions the server
 * reports, through a chain of asynchronous steps. Init starts a two-minute polling timer and
 * checks versions at once. Synchronize starts a run: fetch versions, download a new asset pack
 * through the AssetsManager if its version is behind, request the databases, then fetch versions
 * again as a double check. The flags isProcessing, isCheckingVersions, knowsServerVersions and
 * isDoubleCheck are shared by these steps and decide which notifications go out and whether a new
 * request is sent. The timer exists only after Init, so Init must run before any step that touches
 * it.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.db {
	public class DbSynchroManager : AbstractModel { 
		public const string DbSynchroManagerActorID = "DbSynchroManagerManager";

		/// <summary>
		/// Locally stored versions keyed by version type, filled from the DbManager; the key
		/// dbVersionAssetsPacks must be present, since several members index it directly and a
		/// missing key throws.
		/// </summary>
		private Dictionary<string, int> currentVersions;
		/// <summary>
		/// Latest versions reported by the server; null until the first successful getVersions
		/// result, so it is compared only once knowsServerVersions is true.
		/// </summary>
		private Dictionary<string, int> nextVersions;
		/// <summary>
		/// Asset pack from the last pack-version reply, used to start the download and to look up
		/// its first local asset afterwards.
		/// </summary>
		private DistantAssetData dad;
		/// <summary>
		/// True from Synchronize until a run ends; it blocks a second run, and it blocks background
		/// checks unless isDoubleCheck is set.
		/// </summary>
		private bool isProcessing;
		private bool knowsServerVersions;
		private bool isCheckingVersions;
		/// <summary>
		/// Set after an asset or database update so the next version fetch confirms it; while it is
		/// set, a fetch failure still ends the run with success.
		/// </summary>
		private bool isDoubleCheck;
		private System.Timers.Timer timer;
		private ElapsedEventHandler timerHandler;
		private DbManager dbManager { get { return MainScene.Scene.DbManager; } }

		// CTOR
		public DbSynchroManager(string sceneID) : base(DbSynchroManagerActorID, sceneID) {
			// Runs in the constructor, so the DbManager must already hold its version list when
			// this object is created.
			loadCurrentVersions();
		}

		public void Init() {
			// The handler is kept in a field so Destroy can detach the same delegate.
			timerHandler = new ElapsedEventHandler(onTimer);
			timer = new System.Timers.Timer(1000*60*2); // 2 minutes (in ms)
			timer.Elapsed += timerHandler;
			timer.Start();

			checkServerVersions();
		}

		#region PUBLIC ACCESSORS
		public Dictionary<string, int> CurrentVersions { get { return currentVersions; } }

		public bool HasCriticalAssetsVersion {
			get {
				// An assets version of zero or below counts as having no usable pack, which forces
				// synchronisation even before the server versions are known.
				return (CurrentVersions["dbVersionAssetsPacks"] <= 0);
			}
		}

		/// <summary>
		/// Three-valued, and Unknown until the first server reply unless the assets version is
		/// critical. Keys present only on the server are ignored. Example: local
		/// {dbVersionAssetsPacks:3, other:5} and server {dbVersionAssetsPacks:3, other:6} give True
		/// here, False from ShouldUpdateAssets and True from ShouldUpdateDbs.
		/// </summary>
		public BoolExt ShouldSynchronise {
			get {
				if (HasCriticalAssetsVersion) {
					return BoolExt.True;
				} else if (knowsServerVersions) {
					foreach (KeyValuePair<string, int> pair in currentVersions) {
						if (nextVersions.ContainsKey(pair.Key) && nextVersions[pair.Key] > currentVersions[pair.Key]) {
							return BoolExt.True;
						}
					}
					return BoolExt.False;
				} else {
					return BoolExt.Unknown;
				}
			}
		}

		public BoolExt ShouldUpdateAssets {
			get {
				if (HasCriticalAssetsVersion) {
					return BoolExt.True;
				} else if (knowsServerVersions) {
					// Indexes both maps directly, so the server reply must include
					// dbVersionAssetsPacks.
					if (nextVersions["dbVersionAssetsPacks"] > currentVersions["dbVersionAssetsPacks"]) {
						return BoolExt.True;
					} else {
						return BoolExt.False;
					}
				} else {
					return BoolExt.Unknown;
				}
			}
		}

		/// <summary>
		/// Uses the same comparison as ShouldSynchronise, but it skips the asset-pack key and has
		/// no critical-assets case.
		/// </summary>
		public BoolExt ShouldUpdateDbs {
			get {
				if (knowsServerVersions) {
					foreach (KeyValuePair<string, int> pair in currentVersions) {
						if (pair.Key == "dbVersionAssetsPacks") {
							continue;
						}
					
						if (nextVersions.ContainsKey(pair.Key) && nextVersions[pair.Key] > currentVersions[pair.Key]) {
							return BoolExt.True;
						}
					}
					return BoolExt.False;
				} else {
					return BoolExt.Unknown;
				}
			}
		}
		#endregion

		/// <summary>
		/// A call made while a run is active is ignored. If a version check is already in flight,
		/// no new request is sent, because its result handler sees isProcessing and carries the run
		/// on.
		/// </summary>
		public void Synchronize() {
			if (isProcessing) {
				return;
			}

			isProcessing = true;
			DispatchNotif(getNotif("ON_PROCESS_START"));

			if (isCheckingVersions) {
				return;
			}
			Scene.DispatchNotif(new ServiceCallNotif("getVersions", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));
		}

		/// <summary>
		/// During a run this answers at once with the last known versions instead of asking the
		/// server.
		/// </summary>
		public void CheckServerVersions() {
			if (isProcessing) {
				// no need to check server, we already are in process
				DispatchNotif(getNotif("ON_GET_DISTANT_VERSIONS_SUCCESS", nextVersions));
				return;
			}

			if (isCheckingVersions) {
				return;
			}
			isCheckingVersions = true;
			Scene.DispatchNotif(new ServiceCallNotif("getVersions", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));
		}

		#region PRIVATE METHODS
		/// <summary>
		/// Background check used by Init, the timer and the end of a run. Once the server is known
		/// to hold newer versions, the timer is stopped so polling ends until a later step restarts
		/// it. The double-check flag bypasses both the running guard and the stop.
		/// </summary>
		private void checkServerVersions() {
			if (isProcessing && !isDoubleCheck) {
				return;
			}
			
			if (isCheckingVersions) {
				return;
			}

			if (ShouldSynchronise == BoolExt.True && knowsServerVersions && !isDoubleCheck) {
				timer.Stop();
				return;
			}

			isCheckingVersions = true;
			Scene.DispatchNotif(new ServiceCallNotif("getVersions", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));
		}

		private void onTimer(object source, ElapsedEventArgs e) {
			// Elapsed is raised on a thread-pool thread, so the check is deferred to the scene's
			// next frame.
			Scene.Framer.DeferCallForNextFrame(onTimerDefered);
		}

		private void onTimerDefered(Notif n) {
			checkServerVersions();
		}

		/// <summary>
		/// In a double check, the failure is reported but the run still ends with success, since
		/// the updates were already applied. Otherwise a running sync ends with a fatal error when
		/// synchronisation is still needed, for example when the assets version is critical, and
		/// with a plain error if not.
		/// </summary>
		public void _____onGetDistantVersionsError(Error error) {
			if (isCheckingVersions) {
				isCheckingVersions = false;
				DbSynchroNotif notif1 = getNotif("ON_GET_DISTANT_VERSIONS_ERROR");
				notif1.Error = error;
				
				DispatchNotif(notif1);

				if (isDoubleCheck) {
					isDoubleCheck = false;
					isProcessing = false;
					DispatchNotif(getNotif("ON_PROCESS_END_WITH_SUCCESS"));
				}
			}

			if (isProcessing) {
				isProcessing = false;
				DbSynchroNotif notif2 = getNotif((ShouldSynchronise == BoolExt.True) ? "ON_PROCESS_END_WITH_FATAL_ERROR" : "ON_PROCESS_END_WITH_ERROR");
				notif2.Error = error;

				DispatchNotif(notif2);
			}
		}

		/// <summary>
		/// Stores the server versions and, during a run, chooses the next step. It ends with
		/// success when nothing is newer, downloads the asset pack when that version is behind, and
		/// otherwise updates the databases.
		/// </summary>
		public void _____onGetDistantVersionsResult(Dictionary<string, int> versions) {
			isDoubleCheck = false;
			knowsServerVersions = true;
			nextVersions = versions;

			if (isCheckingVersions) {
				isCheckingVersions = false;
				DispatchNotif(getNotif("ON_GET_DISTANT_VERSIONS_SUCCESS", nextVersions));
			}

			if (isProcessing) {
				if (ShouldSynchronise == BoolExt.False) {
					isProcessing = false;
					DispatchNotif(getNotif("ON_PROCESS_END_WITH_SUCCESS"));
				} else {
					if (ShouldUpdateAssets == BoolExt.True) {
						Scene.DispatchNotif(new ServiceCallNotif("getAssetsPackVersion", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));
					} else {
						updateDbs();
					}
				}
			}
		}

		/// <summary>
		/// A failed pack-version request ends the run; the error is fatal when synchronisation is
		/// still needed.
		/// </summary>
		public void _____onGetDistantPackVersionError(Error error) {
			isProcessing = false;
			DbSynchroNotif notif = getNotif((ShouldSynchronise == BoolExt.True) ? "ON_PROCESS_END_WITH_FATAL_ERROR" : "ON_PROCESS_END_WITH_ERROR");
			notif.Error = error;
			
			DispatchNotif(notif);
		}

		public void _____onGetDistantPackVersionResult(int version, DistantAssetData pack) {
			dad = pack;

			AssetsManager am = Scene.AssetsManager;
			DispatchNotif(getNotif("ON_DOWNLOAD_START", nextVersions));
			// While the AssetsManager is busy, the download waits for its all_complete so the pack
			// load does not start during another load.
			if (am.IsLoading) {
				am.AddNotifListener("all_complete", onAssetsManagerAvailable);
			} else {
				onAssetsManagerAvailable(null);
			}
		}

		private void onAssetsManagerAvailable(Notif n) {
			AssetsManager am = Scene.AssetsManager;
			// The waiting listener is removed first so that the all_complete of the pack load
			// reaches only onAssetsManagerNotif.
			am.RemoveNotifListener("all_complete", onAssetsManagerAvailable);
			am.AddNotifListener("all_complete", onAssetsManagerNotif);
			am.AddNotifListener("error", onAssetsManagerNotif);
			am.AddNotifListener("progress", onAssetsManagerNotif);
			am.StartLoadDistantAssets(dad);
		}

		private void onAssetsManagerNotif(Notif n) {
			AsyncActionNotif progressNotif = n as AsyncActionNotif;
			AssetsManager am = Scene.AssetsManager;
			DbSynchroNotif notifForSender;

			switch (n.Type) {
				case "error":
					// Restarts polling, which checkServerVersions may have stopped, before ending
					// the run; the error is read from the notification as an AsyncActionNotif.
					timer.Start();
					cancelAssetManagerListening();
					isProcessing = false;
					notifForSender = getNotif("ON_DOWNLOAD_ERROR", nextVersions);
					notifForSender.Error = progressNotif.Error;
					DispatchNotif(notifForSender);

					notifForSender = getNotif((ShouldSynchronise == BoolExt.True) ? "ON_PROCESS_END_WITH_FATAL_ERROR" : "ON_PROCESS_END_WITH_ERROR");
					notifForSender.Error = progressNotif.Error;
					DispatchNotif(notifForSender);

					break;

				case "progress":
					notifForSender = getNotif("ON_DOWNLOAD_PROGRESS", nextVersions);
					notifForSender.Progress = progressNotif.Progress;
					DispatchNotif(notifForSender);
					break;

				case "all_complete":
					cancelAssetManagerListening();
					// The pack counts as installed only if its first local asset can be read back.
					// Only then is the new assets version stored and saved and the loaded asset
					// released.
					if (am.GetAssetContents(dad.GetLocalAssetsIDs()[0]) == null) {
						isProcessing = false;
						timer.Start();
						Error error = new Error("AssetsManager loaded pack but requesting new asset returns null");
						notifForSender = getNotif("ON_DOWNLOAD_ERROR", nextVersions);
						notifForSender.Error = error;
						DispatchNotif(notifForSender);

						notifForSender = getNotif((ShouldSynchronise == BoolExt.True) ? "ON_PROCESS_END_WITH_FATAL_ERROR" : "ON_PROCESS_END_WITH_ERROR");
						notifForSender.Error = error;
						DispatchNotif(notifForSender);
					} else {
						currentVersions["dbVersionAssetsPacks"] = nextVersions["dbVersionAssetsPacks"];
						saveCurrentAssetsVersion();
						am.RemoveAsset(dad.GetLocalAssetsIDs()[0]);
						notifForSender = getNotif("ON_DOWNLOAD_SUCCESS", currentVersions);
						DispatchNotif(notifForSender);
						// If the databases are still behind, the run continues with them;
						// otherwise it fetches versions again as a double check.
						if (ShouldUpdateDbs == BoolExt.True) {
							updateDbs();
						} else {
							timer.Start();
							isDoubleCheck = true;
							checkServerVersions();
						}
					}
					break;
				default:
					break;
			}
		}

		private void cancelAssetManagerListening() {
			AssetsManager am = Scene.AssetsManager;
			am.RemoveNotifListener("all_complete", onAssetsManagerNotif);
			am.RemoveNotifListener("error", onAssetsManagerNotif);
			am.RemoveNotifListener("progress", onAssetsManagerNotif);
		}

		private DbSynchroNotif getNotif(string type) {
			DbSynchroNotif notif = new DbSynchroNotif(type);
			return notif;
		}

		private DbSynchroNotif getNotif(string type, Dictionary<string, int> versionTo) {
			DbSynchroNotif notif = getNotif(type);
			notif.VersionTo = versionTo;
			return notif;
		}

		/// <summary>
		/// Rebuilds the map from scratch; a duplicate type in the list makes Add throw.
		/// </summary>
		private void loadCurrentVersions() {
			List<DbVersionObject> getDbVersionList = dbManager.GetDbVersionObjectList();
			currentVersions = new Dictionary<string, int>();
			foreach (DbVersionObject dbVersionObject in getDbVersionList) {
				currentVersions.Add(dbVersionObject.type, dbVersionObject.version);
			}
		}

		private void saveCurrentAssetsVersion() {
			// Only the asset-pack version is written here; database versions are reloaded from the
			// DbManager after a database update.
			dbManager.GameSettings.Update("dbVersionAssetsPacks", currentVersions["dbVersionAssetsPacks"]);
		}

		private void updateDbs() {
			// Listens for both the success and the error notification of the global update before
			// the databases are requested.
			dbManager.AddNotifListener("onDbGlobalUpdate", onDbsUpdateNotif);
			dbManager.AddNotifListener("onDbGlobalUpdateError", onDbsUpdateNotif);
			Scene.DispatchNotif(new ServiceCallNotif("getDbs", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));
		}

		private void onDbsUpdateNotif(Notif n) {
			// Both listeners are removed whichever one fires, so each updateDbs call handles one
			// outcome.
			dbManager.RemoveNotifListener("onDbGlobalUpdate", onDbsUpdateNotif);
			dbManager.RemoveNotifListener("onDbGlobalUpdateError", onDbsUpdateNotif);
			timer.Start();
			switch (n.Type) {
				case "onDbGlobalUpdateError":
					isProcessing = false;

					DbSynchroNotif notifForSender = getNotif((ShouldSynchronise == BoolExt.True) ? "ON_PROCESS_END_WITH_FATAL_ERROR" : "ON_PROCESS_END_WITH_ERROR");
					notifForSender.Error = (n as ErrorNotif).Error;
					DispatchNotif(notifForSender);
					break;
				case "onDbGlobalUpdate":
					// Reloads the versions written by the update, then confirms them with a double
					// check.
					loadCurrentVersions();
					isDoubleCheck = true;
					checkServerVersions();
					break;
				default:
					break;
			}
		}
		#endregion

		#region INHERITED METHODS
		/// <summary>
		/// Detaches every listener this class may have added, including a pending wait on the
		/// AssetsManager, and disposes the timer.
		/// </summary>
		public override void Destroy() {
			cancelAssetManagerListening();
			Scene.AssetsManager.RemoveNotifListener("all_complete", onAssetsManagerAvailable);
			timer.Stop();
			timer.Elapsed -= timerHandler;
			timer.Dispose();
			dbManager.RemoveNotifListener("onDbGlobalUpdate", onDbsUpdateNotif);
			dbManager.RemoveNotifListener("onDbGlobalUpdateError", onDbsUpdateNotif);
			base.Destroy();
		}
		#endregion
	}
}
