/*
 * Keeps the mission catalogue as a JSON string in a local binary file and chooses which mission to
 * offer next. loadMissions reads that file, or rebuilds it from the bundled "dbMissions" asset
 * when the file is missing or unreadable or a reload is forced. It then splits the missions into
 * one step-by-step list and three slot lists, each sorted by MissionsOrderer. GetNextMission and
 * BuildMission load lazily whenever htMissions is null, and localSave nulls htMissions and the
 * comparer after every write, so the next call re-reads the file. GetNextMission walks those lists
 * from the mission being replaced, skipping achieved or hidden video missions, and BuildMission
 * turns an id into a MissionSingle or MissionStepByStep.
 */
namespace com.nordevo.project.phonefight.model.db {
	
	using UnityEngine;
	
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;
	
	using com.nordevo.fw.unity.notif;
	using com.nordevo.fw.unity.utils;
	using com.nordevo.project.phonefight;
	using com.nordevo.project.phonefight.model.missions;
	using com.nordevo.project.phonefight.model.missions.checkers.care;
	using com.nordevo.project.phonefight.model.care;
	using com.nordevo.project.phonefight.model.purchase;
	using com.nordevo.project.phonefight.utils;
	
	public class	MissionsSaver : NotifDispatcher {
		
		/// <summary>
		/// Only localSave takes this lock, so writes of missions.mob run one at a time.
		/// </summary>
		private object					_locker	= new object();	// To lock critical code execution
		/// <summary>
		/// Mirrors the persisted MM_MISSION_SINGLE_HAS_BEEN_SLOTED flag; once it is true,
		/// GetNextMission no longer runs its first-mission selection.
		/// </summary>
		private bool					bMissionSingleHasBeenReturned;

		public 		MissionsSaver() {
			bMissionSingleHasBeenReturned = scene.PPHelper.GetInt("MM_MISSION_SINGLE_HAS_BEEN_SLOTED", 0)==1;
		}

		// ===================================================================================================================
		// +++
		// +++  Singleton ...
		// +++
		// ===================================================================================================================
		
		Hashtable					htMissions;
		/// <summary>
		/// Ids of missions without a true isSingle, in comparer order; it falls back to
		/// MissionConstants.ORDERED_IDS when the catalogue has none.
		/// </summary>
		ArrayList					alSbsIds;
        /// <summary>
        /// Three lists of single-mission ids, where index 0 to 2 stands for slot 1 to 3, each
        /// sorted by comparerMissions.
        /// </summary>
        List<ArrayList> aLinearMissions;
		/// <summary>
		/// A MissionsOrderer bound to the htMissions table that existed when it was created; it is
		/// nulled together with htMissions, so a reload builds a new one over the new table.
		/// </summary>
		IComparer			comparerMissions;
		
		// ===================================================================================================================
		// +++
		// +++  Accessors ...
		// +++
		// ===================================================================================================================
		
		MainScene	scene	{ get { return	MainScene.Scene; } }
		
		// ===================================================================================================================
		// +++
		// +++  Private debug ...
		// +++
		// ===================================================================================================================
		
		const String	LOCAL_FILE_NAME	= "missions.mob";
		
		/// <summary>
		/// Rebuilt on every access from the SettingsAppResourcesPath config value, so load and save
		/// use the same path.
		/// </summary>
		String			fqFileName { get { return	scene.Config.GetVar("SettingsAppResourcesPath") + "/" + LOCAL_FILE_NAME; } }
		void			debug(System.Object message) {
        }

		
		// ===================================================================================================================
		// +++
		// +++  Load / Save Missions ...
		// +++
		// ===================================================================================================================
		
		void localSave(string sMissions) {
			
			debug("localSave()");
			if (sMissions==null) return;

			lock (_locker) {	// To lock critical code execution

				bool b_done = false;
				int nRetriesMax = 20;
				// A failed attempt is retried 1 ms later, up to 20 attempts; after the 20th the
				// method gives up without writing and without clearing the cached tables.
				int nLocalSaveLoop = 0;
				while (!b_done) {	// Will Stay here until saving task is properly performed. Is "safe" version of local save.

					// The temporary name carries the current tick count; if such a file already
					// exists, the loop sleeps 1 ms and takes a newer tick until the name is
					// unused.
					string s_tempFile = fqFileName + "_" + DateTime.Now.Ticks;
					bool b_tempFileexists = false;
					while (!b_tempFileexists) {
						if (System.IO.File.Exists(s_tempFile)) {
							System.Threading.Thread.Sleep(1);
							s_tempFile = fqFileName + "_" + DateTime.Now.Ticks;
						}
						else {
							b_tempFileexists = true;
						}
					}

					try {
						// The string is wrapped in a version-1 JsonSerializedObjectSec and written
						// with BinaryFormatter to the temporary file. The old missions.mob is
						// deleted and replaced only after that stream is closed, so a failure
						// while writing leaves the old file untouched.
						Stream _outputStream	= File.Open(s_tempFile, FileMode.Create);
						BinaryFormatter _bFormatter	= new BinaryFormatter();
						IJsonSerializedObject o_datas = new JsonSerializedObjectSec();
						o_datas.Version = 1;
						o_datas.SerializedObject = sMissions;
						_bFormatter.Serialize(_outputStream, o_datas);
						_outputStream.Close();
						if (System.IO.File.Exists(fqFileName)) {
							System.IO.File.Delete(fqFileName);
						}
						System.IO.File.Move(s_tempFile, fqFileName);

						// Dropping the cached tables makes the next GetNextMission or BuildMission
						// reload from the file just written; inside loadMissions this runs before
						// the tables are rebuilt, so the fresh ones are not lost.
						htMissions = null;
						comparerMissions = null;

                        b_done = true; // Now that writing has been successfull, Task is done and while loop will be exited. 
					} catch (Exception e)
					{
						DebugUtils.Channel("Dana").LogError("Error " + e.StackTrace);
						nLocalSaveLoop++;
						if (nLocalSaveLoop >= nRetriesMax) {
							break;
						}
						else {
							System.Threading.Thread.Sleep(1);
						}
					}

				}
			}

		}

		void loadMissions(bool shouldForceReloadFromBundle) {
			debug("loadMissions()");

			// A forced reload skips reading the file; otherwise a null from
			// FileUtils.DeserializeFile, for a missing or unreadable file, also leads to the
			// bundle path.
			bool	bNeedsLoadFromBundle = shouldForceReloadFromBundle;
			String	sMissions = null;

			if (!bNeedsLoadFromBundle) {
				// Check if File exists and is not corrupt ...
				sMissions = FileUtils.DeserializeFile(fqFileName);
				bNeedsLoadFromBundle = sMissions==null;
			}

			if (bNeedsLoadFromBundle) {

				debug("Local Missions File Does Not Exist OR BUNDLE VERSION IS GREATER");

				sMissions = MainScene.Scene.AssetsManager.GetString("dbMissions", "/");
				// The bundled asset holds a bare array, so it is wrapped as {"missions":[...]} to
				// match what OnMissionsUpdateFromServer writes and what the decode below expects;
				// saving it means later loads come from the file.
				sMissions = "{\"missions\":" + sMissions + "}";
				this.localSave(sMissions);
			}
			else {
				debug("Local Missions File Exists and is loaded");
			}


			debug(sMissions);
			Hashtable	ht		= MainScene.Scene.JsonParser.DecodeToHashtable(sMissions);
			ArrayList	alMissions	= (ArrayList)ht["missions"];

			this.htMissions		= new Hashtable();
			alSbsIds	= new ArrayList();
			aLinearMissions	= new List<ArrayList>();
			aLinearMissions.Add(new ArrayList());
			aLinearMissions.Add(new ArrayList());
			aLinearMissions.Add(new ArrayList());

			foreach (Hashtable htMission in alMissions) {
				
				string	sId		= (string)htMission["id"];
				
				// Hashtable.Add throws on a repeated id, so catalogue ids must be unique; the
				// entry is added before isBlockingMission runs so that the lookup finds it.
				this.htMissions.Add(sId, htMission);
				
				if (htMission["isSingle"]!=null && (bool)htMission["isSingle"]) {

					if (htMission["slot"]==null) {
						// If there's no slot defined yet, attribute a new slot to this mission. This slot will be saved when mission is launched.
						double nSlot;
						if (isBlockingMission(sId)) {
							nSlot = 2;
						}
						else {
                            double d = Convert.ToDouble(sId);
                            if (d / 2 == Math.Round(d / 2))
                            {
                                nSlot = 1;
                            }
                            else
                            {
                                nSlot = 3;
                            }
						}
						htMission.Add("slot", nSlot);
					}

					// Control given slot value
					double nNewSlot = (double)htMission["slot"];
					// Clamps the slot to 1..3 so it can index aLinearMissions: a stored 0 becomes
					// 1 and a 5 becomes 3. The cast above expects the value to be a double.
					nNewSlot = Math.Max(1, Math.Min(3, nNewSlot));

					htMission["slot"] = nNewSlot;
					aLinearMissions[Convert.ToInt32(nNewSlot)-1].Add(sId);
				}
				else {
					alSbsIds.Add(sId);
				}
			}

			if (comparerMissions == null) {
				comparerMissions = new MissionsOrderer(this.htMissions);
			}

			// With no step-by-step missions in the catalogue, the fixed ORDERED_IDS list is used
			// as it is, without sorting.
			if (alSbsIds.Count<1) {
				alSbsIds = new ArrayList(MissionConstants.ORDERED_IDS);
			}
			else {
				alSbsIds.Sort(comparerMissions);
			}

			foreach (ArrayList al in aLinearMissions) {
				al.Sort(comparerMissions);
			}
		}

		public override void Destroy() {
			// Destroy your objects here but do not forget to call base.Destroy() !!
			// Typical example: __________destroyTimer();
			
			base.Destroy();
		}
		
		/// <summary>
		/// inSlot is a 1-based slot number from 1 to 3 used for single missions, and a null
		/// inPlaceOf asks for a starting mission. Returns null when the chosen list is exhausted or
		/// when every candidate is achieved or hidden.
		/// </summary>
		public IMission GetNextMission(IMission inPlaceOf, int inSlot, bool shouldForceReloadFromBundle) {
			// A forced reload discards the tables so that loadMissions rebuilds them from the
			// bundle.
			if (shouldForceReloadFromBundle) {
				this.htMissions		= null;
				this.comparerMissions	= null;
			}
			if (this.htMissions==null) this.loadMissions(shouldForceReloadFromBundle);

			string	sNewIndex	= null;
			bool	bMissionUnlocked = MainScene.Scene.MissionsManager.IsTutoPhaseComplete;
			int		nTotalMissionsCount = MainScene.Scene.MissionsManager.GetRunningMissions().Count;
			bool	bFirstMissionChosen = false;

			// The first-mission choice only runs while no single mission has been handed out yet
			// and no mission is being replaced, and only if the tutorial phase is incomplete or no
			// missions are running.
			if (!this.bMissionSingleHasBeenReturned && inPlaceOf==null) {

				if (!bMissionUnlocked || nTotalMissionsCount==0) {

					string sFirstMissionID = MissionConstants.Debug_FirstMissionID;
					// In debug builds a configured first mission is used when it is known. Every
					// step-by-step id sorted before it is recorded as achieved, and if it is not a
					// step-by-step id at all, every parallel mission is recorded as achieved as
					// well.
					if (sFirstMissionID!=null && DebugUtils.DEBUG_ON && (this.htMissions.ContainsKey(sFirstMissionID) || alSbsIds.Contains(sFirstMissionID))) {
						sNewIndex = sFirstMissionID;
						bool bFirstMissionFound = false;
						for (int i = 0; i < alSbsIds.Count; i++) {
							string	sID		= (string)alSbsIds[i];
							if (sID==sNewIndex) {
								bFirstMissionFound = true;
								break;	// OK, the mission we'll run is this one !
							}
							
							// Else we create this achieved mission in memory, as if user already fashed it, to have a coherent mobi development
							scene.MobiManager.MobiState.AddAchievedSbsMission(sID);
						}

						if (!bFirstMissionFound) {
							// Now we achieve all Parallel Missions so that user has no worry to do any other mission
							foreach (string sParID in MissionConstants.PARALLEL_IDS) {
								scene.MobiManager.MobiState.AddAchievedParallelMission(sParID);
							}
						}
					}
					else {
						// Without that override, the first step-by-step id in sorted order is
						// chosen.
						sNewIndex = (string)alSbsIds[0];
					}

					bFirstMissionChosen = true;
				}
			}

			// Any non-null mission that is not a MissionSingle is handled as step-by-step, so the
			// last branch below only sees single missions or null.
			bool bInPlaceOfIsSBS = inPlaceOf!=null && !(inPlaceOf is MissionSingle);

			if (bFirstMissionChosen) {
				// First mission has already been chosen, nothing else to look for ...
			}
			else if (bInPlaceOfIsSBS) {
				// For SBS we only move forward 1 by 1 without taking care of slots ...
				if (inPlaceOf!=null && alSbsIds.Contains(inPlaceOf.Id)) {
					int	n = alSbsIds.IndexOf(inPlaceOf.Id)+1;
					// Past the last step-by-step mission, it wraps to the first single mission of
					// slot 1, or yields null if slot 1 is empty.
					if (alSbsIds.Count<=n) {
						// Wrap
						sNewIndex = aLinearMissions[0].Count>0 ? (string)aLinearMissions[0][0] : null;
					}
					else {
						sNewIndex = (string)alSbsIds[n];
					}
				}
				else {
					// When inPlaceOf is not in the list, the first step-by-step id not yet
					// achieved is chosen, or the first id if all of them are achieved.
					sNewIndex = (string)alSbsIds[0];

					List<string> asAchievedSbs = MainScene.Scene.MobiManager.MobiState.AchievedSbsMissionsIds;

					// Find first mission not achieved yet ...
					foreach (string sId in alSbsIds) {
						if (!asAchievedSbs.Contains(sId)) {
							sNewIndex = sId;
							break;
						}
					}
				}


			}
			else {

				// Test if slot available ...

				if (inPlaceOf!=null && aLinearMissions[inSlot-1].Contains(inPlaceOf.Id)) {

					// An inSlot outside 1..3 makes these index lookups throw; at the end of a slot
					// list there is no wrap.
					int	n = aLinearMissions[inSlot-1].IndexOf(inPlaceOf.Id)+1;
					if (n>=aLinearMissions[inSlot-1].Count) {
						// If no more mission in this slot, return null !
						return	null;
					}
					else {
						sNewIndex = (string)aLinearMissions[inSlot-1][n];
					}
				}
				else {
					// Not found in slot => inPlaceOf was a SBS, or first mission run ...
					if (inPlaceOf!=null) {
						// Inject in slot data of mission to be appended / inserted ...
						Hashtable htInPlaceOf = injectOldMissionForSlot((MissionSingle)inPlaceOf, inSlot);

						// The replaced mission was just inserted into this slot's list and the
						// list re-sorted, so its position by ranking gives its successor; it is
						// removed again on both return paths.
						int	n = aLinearMissions[inSlot-1].IndexOf(inPlaceOf.Id)+1;
						if (n>=aLinearMissions[inSlot-1].Count) {
							// If no more mission in this slot, return null !
							removeMission(htInPlaceOf);
							return	null;
						}
						else {
							sNewIndex = (string)aLinearMissions[inSlot-1][n];
						}
						
						removeMission(htInPlaceOf);
					}
					else if (aLinearMissions[inSlot-1].Count>0) {
						// No mission to be appended to or no previous mission run => return first mission of this slot
						// Find which should be first !

						List<string> asAchievedSingles = MainScene.Scene.MobiManager.MobiState.AchievedSingleMissionsIds;

						// Walks the achieved single ids from the end to find the most recently
						// achieved one in this slot, then offers the id after it, wrapping to the
						// first. With slot list [A, B, C] and achieved [X, B, Y], the walk stops
						// at B, so C is offered; if C had been achieved last, A would be offered.
						int nCount = asAchievedSingles.Count;
						while (nCount>0 && !aLinearMissions[inSlot-1].Contains(asAchievedSingles[nCount-1])) {
							nCount--;
						}

						if (nCount<=0) {
							sNewIndex = (string)aLinearMissions[inSlot-1][0];
						}
						else {
							int n = aLinearMissions[inSlot-1].IndexOf(asAchievedSingles[nCount-1]);
							if (aLinearMissions[inSlot-1].Count>n+1) {
								sNewIndex = (string)aLinearMissions[inSlot-1][n+1];
							}
							else {
								sNewIndex = (string)aLinearMissions[inSlot-1][0];
							}
						}
					}
					else {
						// No more mission !
						return	null;
					}
				}
			}

			if (sNewIndex==null) {
				return	null;
			}

			// BuildMission falls back to static missions for ids missing from the table and may
			// still return null.
			IMission	missionBasic = this.BuildMission(sNewIndex, false);
			if (missionBasic==null) {
				return null;
			}
			// Achieved missions, and video missions that must be hidden, are skipped by
			// recursively asking for the successor of the skipped one. nLoop runs from 0 to 5, so
			// at most six successors are tried before null is returned.
			if (MainScene.Scene.MissionsManager.IsSingleMissionAchieved(missionBasic.Id) || shouldPassVideoMission(missionBasic)) {
				int nMaxLoops = 5;	// 5 is max number of SINGLE Missions here ...
				int nLoop = 0;
				while ((MainScene.Scene.MissionsManager.IsSingleMissionAchieved(missionBasic.Id) || shouldPassVideoMission(missionBasic)) && nLoop<=nMaxLoops) {
					missionBasic = GetNextMission(missionBasic, inSlot, false);
					if (missionBasic==null) {
						break;
					}
					nLoop++;
				}
				// !!! do not forget return null if there is still no mission found ...
				if (missionBasic==null || MainScene.Scene.MissionsManager.IsSingleMissionAchieved(missionBasic.Id) || shouldPassVideoMission(missionBasic)) {
					return null;
				}
			}
			// Returning a single mission ends the first-mission phase for good: the flag is saved
			// through PPHelper and mirrored in the field.
			if (missionBasic is MissionSingle) {

				scene.PPHelper.SetInt("MM_MISSION_SINGLE_HAS_BEEN_SLOTED", 1);	// If was slot 0 next mission should go to random slot
				scene.PPHelper.Save();

				bMissionSingleHasBeenReturned = true;				
			}

			return	missionBasic;
		}

		/// <summary>
		/// A mission counts as a video mission only if it is a MissionSingle with a
		/// MissionCheckerCare whose first care action is priced by watching a video; any missing
		/// link yields false.
		/// </summary>
		private	bool isVideoMission(IMission mission) {

			if (!(mission is MissionSingle)) return false;

			MissionSingle	ms	= (MissionSingle)mission;
			if (!(ms.Checker is MissionCheckerCare)) return false;

			ArrayList	alCareActionIds	= ((MissionCheckerCare)ms.Checker).CareActionIds;
			if (alCareActionIds == null || alCareActionIds.Count<=0) return false;

			CareActionDto cA	= MainScene.Scene.CareActionsManager.GetCareActionDto((string)alCareActionIds[0]);
			if (cA==null) return false;

			return	cA.Price is WatchVideoPrice;
		}

		private bool shouldPassVideoMission(IMission mission) {
			// Videos are skipped only when VideoCohortsManager reports them as invisible.
			return	MainScene.Scene.VideoCohortsManager.IsVideoInvisible && isVideoMission(mission);
		}

		/// <summary>
		/// Ids missing from the loaded table are built by MissionConstants.BuildStaticMission.
		/// Found entries are localized and evaluated, then re-encoded to JSON and passed to the
		/// MissionSingle or MissionStepByStep constructor, depending on isSingle.
		/// </summary>
		public	IMission BuildMission(string missionId, bool shouldForceReloadFromBundle) {
			if (shouldForceReloadFromBundle) {
				this.htMissions		= null;
				this.comparerMissions	= null;
			}
			if (this.htMissions==null) this.loadMissions(shouldForceReloadFromBundle);
			
			Hashtable	htMission		= (Hashtable)this.htMissions[missionId];
			if (htMission==null) return	MissionConstants.BuildStaticMission(missionId);

			htMission.Localize();
			htMission.Evaluate();
			
			bool	bIsSingle	= (bool)htMission["isSingle"];
			if (bIsSingle) {
				
				MissionSingle	ms	= new MissionSingle(MainScene.Scene.JsonParser.EncodeHashtable(htMission));

				return	ms;
			}
			else {
				MissionStepByStep	msbs	= new MissionStepByStep(MainScene.Scene.JsonParser.EncodeHashtable(htMission));

				return	msbs;
			}
		}

		
		///
		/// Helper to know if current slot scope has blocking mission ...
		///
		private bool isBlockingMission(string id) {
			// Returns false rather than throwing when the table, the id or the entry is missing,
			// and also for step-by-step missions; only a single mission with a true isBlocking
			// counts as blocking.
			if (this.htMissions==null) return false;
			if (id==null) return false;
			Hashtable	htMission		= (Hashtable)this.htMissions[id];
			if (htMission==null) return false;

			bool	bIsSingle	= (bool)htMission["isSingle"];
			if (bIsSingle) {
				
				if (htMission["isBlocking"]!=null) return (bool)htMission["isBlocking"];

			}

			return false;
		}

		/// <summary>
		/// Decodes the mission's own JSON, forces its slot to the given int and stores it in
		/// htMissions under its id. It then appends the id to the slot list and re-sorts it with
		/// the comparer, which reads rankings from that same htMissions table.
		/// </summary>
		private Hashtable injectOldMissionForSlot(MissionSingle mission, int slot) {
			Hashtable	htMission		= MainScene.Scene.JsonParser.DecodeToHashtable(mission.ToJson());
			if (htMission["slot"]==null) {
				htMission.Add("slot", slot);
			}
			htMission["slot"] = slot;
			if (htMissions.Contains(mission.Id)) htMissions[mission.Id] = htMission;
			else										htMissions.Add(mission.Id, htMission);
			aLinearMissions[slot-1].Add(mission.Id);
			aLinearMissions[slot-1].Sort(comparerMissions);
			return htMission;
		}

		private void removeMission(Hashtable htMission)
		{
			// The int cast matches tables built by injectOldMissionForSlot, which store the slot
			// as an int. The id is removed from htMissions as well as from the slot list.
			int		nSlot	= (int)htMission["slot"];
			string	sId		= (string)htMission["id"];
			htMissions.Remove(sId);
			aLinearMissions[nSlot-1].Remove(sId);
		}
			
		///
		/// Helper to get if desired id mission owns a slot ...
		///
		private int getMissionSlot(string id) {
			// Returns slot 1 for anything it cannot resolve and for step-by-step missions.
			if (this.htMissions==null) return 1;
			if (id==null) return 1;
			Hashtable	htMission		= (Hashtable)this.htMissions[id];
			if (htMission==null) return 1;
			
			bool	bIsSingle	= (bool)htMission["isSingle"];
			if (!bIsSingle) return 1;
			
			return Convert.ToInt32((double)htMission["slot"]);
		}
		
		public void OnMissionsUpdateFromServer(ArrayList alNewMissions) {
			
			if (alNewMissions!=null) {

				// The list is wrapped in the same {"missions":...} shape that the bundle path
				// writes; saving also drops the cached tables, so the next request reloads them
				// from this file. A null list changes nothing.
				String	sMissions	= "{\"missions\":" + scene.JsonParser.EncodeArrayList(alNewMissions)+ "}";
				this.localSave(sMissions);

			}

		}

		/// <summary>
		/// Sorts ids by descending ranking, so rankings 10 and 4 put the 10 first.
		/// </summary>
		protected class MissionsOrderer : IComparer {
			private	Hashtable	htMissions;

			public MissionsOrderer(Hashtable htMissions) {
				this.htMissions = htMissions;
			}

			public int Compare (System.Object aO, System.Object bO) {
				
				string	sA	= (string)aO;
				string	sB	= (string)bO;
				
				int nRanking1;
				int nRanking2;

				// An id missing from the table is ranked through its static mission; an id with
				// neither sorts after the other one.
				Hashtable	htMissionA = htMissions[sA]==null ? null : (Hashtable)htMissions[sA];
				Hashtable	htMissionB = htMissions[sB]==null ? null : (Hashtable)htMissions[sB];

				if (htMissionA==null) {
					IMission missionBasicA = MissionConstants.BuildStaticMission(sA);
					if (missionBasicA==null) return 1;
					nRanking1 = missionBasicA.Ranking;
				}
				else {
					nRanking1 = getRanking(htMissionA["ranking"], (string)htMissionA["id"]);
				}

				if (htMissionB==null) {
					IMission missionBasicB = MissionConstants.BuildStaticMission(sB);
					if (missionBasicB==null) return -1;
					nRanking2 = missionBasicB.Ranking;
				}
				else {
					nRanking2 = getRanking(htMissionB["ranking"], (string)htMissionB["id"]);
				}
				
				if (nRanking2 > nRanking1) return 1;
				if (nRanking1 > nRanking2) return -1;
				else return 0;
				
			}

			private int getRanking(object ranking, string id) {
				if (ranking!=null) {
					return Convert.ToInt32((double)ranking);
				}

				// If no ranking provided in Mission, create ranking based on its numeric id ...
				int nRanking;
				// Lower numeric ids get higher rankings: id 3 gives Int32.MaxValue - 3, which
				// beats id 7, so 3 sorts first. A non-numeric id without a ranking gets 0.
				if (Int32.TryParse(id, out nRanking)) {
				return Int32.MaxValue-nRanking;
				}
				else return 0;
			}
		}

	}

	/// <summary>
	/// A two-field coordinate holder whose custom serialization writes and reads the lon and lat
	/// entries under the same names.
	/// </summary>
	[Serializable()]
	internal class MobiCoords : System.Runtime.Serialization.ISerializable {
		private double lon;
		private double lat;
		
		public MobiCoords ()
		{
		}
		
		public MobiCoords (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			this.lon = (double)info.GetValue("lon", typeof(double));
			this.lat = (double)info.GetValue("lat", typeof(double));
		}
		
		public void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		{
			info.AddValue("lon", this.lon);
			info.AddValue("lat", this.lat);
		}
		
		public void setCoords (double lon_, double lat_)
		{
			this.lon = lon_;
			this.lat = lat_;
		}
		public void setLon (double lon_)
		{
			this.lon = lon_;
		}
		public void setLat (double lat_)
		{
			this.lat = lat_;
		}
	}
}
