/*
 * Loads footer definitions and per-state footer type distributions from one JSON document kept in
 * a local file. When that file is missing or a reload is forced, it falls back to the bundled
 * dbFooters asset, which is then saved locally. load fills footersList and footersDistrib in one
 * pass and a successful save clears both, so the two getters reload together.
 * GetFooterTypesDistributionForState chooses which distribution applies from purchase history, the
 * given state and the platform.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.core;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.footer;

namespace com.nordevo.project.phonefight.model.db {
	public class FootersSaver : NotifDispatcher {
		private const string LOCAL_FILE_NAME = "footers.mob";
		
		private List<FooterData> footersList = null;
		private Dictionary<string, Dictionary<FooterType, double>> footersDistrib = null;

		object _locker = new object();
		
		public FootersSaver() {
		}
		
		private MainScene scene {
			get {
				return MainScene.Scene;
			}
		}
		
		private string fqFileName {
			get {
				return scene.Config.GetVar("SettingsAppResourcesPath") + "/" + LOCAL_FILE_NAME;
			}
		}
		
		private void debug(object message) {
		}
		
		/// <summary>
		/// Uses the temporary-file-then-move pattern with up to 20 attempts 1 ms apart; if every
		/// attempt fails, the old file stays and the caches remain as they were.
		/// </summary>
		private void localSave(string s) {
			debug("localSave()");
			if (s == null) {
				return;
			}
			
			
			lock (_locker) {
				
	
				bool saveComplete = false;
				int maxTry = 20;
				int saveTry = 0;
				
				while (!saveComplete) {
	
	
					//Let's save on a temporary file, to prevent corruption if new file does not work	
					string tmpFqFileName = fqFileName + "_" + DateTime.Now.Ticks;
					bool fileExists = false;
					
					while (!fileExists) {
						if (File.Exists(tmpFqFileName)) {
							System.Threading.Thread.Sleep(1);
							tmpFqFileName = fqFileName + "_" + DateTime.Now.Ticks;
						} else {
							fileExists = true;
						}
					}
					
					try {
						
						
						
						Stream stream = System.IO.File.Open(tmpFqFileName, FileMode.Create);
						BinaryFormatter bFormatter = new BinaryFormatter();
						
						JsonSerializedObjectSec jsos = new JsonSerializedObjectSec();
						jsos.Version = 1;
						jsos.SerializedObject = s;
						
						bFormatter.Serialize(stream, jsos);
						stream.Close();
						
						
						if (File.Exists(fqFileName)) {
							File.Delete(fqFileName);
						}
						File.Move(tmpFqFileName, fqFileName);
	
						// Both caches are cleared together because load rebuilds both.
						footersList = null;
						footersDistrib = null;
						saveComplete = true;
						
					} catch (System.Exception e) {
						DebugUtils.Channel("Sam").LogError("Error " + e.StackTrace);
						
						saveTry++;
						if (saveTry < maxTry) {
							System.Threading.Thread.Sleep(1);
						} else {
							break;
						}
						
					}
					
				}
			}
			
		}
		
		/// <summary>
		/// Reads the local file unless the force flag is set, and falls back to the bundled asset
		/// when the file gives null.
		/// </summary>
		private void load(bool bShouldForceReloadFromBundle) {
			debug("load()");


			//Local file priority
			bool fileLoaded = !bShouldForceReloadFromBundle;
			string contents = null;
			
			if (fileLoaded) {
				contents = FileUtils.DeserializeFile(fqFileName);
				fileLoaded = (contents != null);
			}
			
			
			
			if (!fileLoaded) {
				debug("Local File Does Not Exist OR BUNDLE VERSION IS GREATER");

				contents = scene.AssetsManager.GetString("dbFooters", "/");
				localSave(contents);
			} else {
				debug("Local File Exists AND IS LOADED");
			}
			
			debug(contents);
			
			Hashtable ht = scene.JsonParser.DecodeToHashtable(contents);
			ArrayList alFooters = (ArrayList)ht["data"];
			// A missing data array gives an empty footer list.
			if (alFooters == null) {
				alFooters = new ArrayList();
			}
			Hashtable htDistrib = (Hashtable)ht["distrib"];
			
			
			
			int lengthFooters = alFooters.Count;
			footersList = new List<FooterData>();
			for (int i=0; i<lengthFooters; i++) {
				footersList.Add(FooterData.GetFooterData((Hashtable)alFooters[i]));
			}
			
			
			footersDistrib = new Dictionary<string, Dictionary<FooterType, double>>();
			
			string stateID;
			ArrayList alDistribState;
			Dictionary<FooterType, double> distrib;
			Hashtable htDistribType;
			int lengthDistribType;
			string nameFooterType = null;
			double percentFooterType = 0;
			// Example: distrib {stateX:[{typeA:0.7},{typeB:0.3}]} becomes footersDistrib[stateX] =
			// {typeA:0.7, typeB:0.3}. Each value is unboxed as a double, so a number parsed to
			// another type fails the cast.
			foreach (DictionaryEntry de in htDistrib) {
				stateID = (string)de.Key;
				alDistribState = (ArrayList)de.Value;
				distrib = new Dictionary<FooterType, double>();
				lengthDistribType = alDistribState.Count;
				for (int i=0; i<lengthDistribType; i++) {
					htDistribType = (Hashtable)alDistribState[i];
					// Only the last pair enumerated from each entry is kept.
					foreach (DictionaryEntry de1 in htDistribType) {
						nameFooterType = (string)de1.Key;
						percentFooterType = (double)de1.Value;
					}
					// Add throws if two entries for one state map to the same footer type.
					distrib.Add(FooterType.GetFooterType(nameFooterType), percentFooterType);
				}
				footersDistrib.Add(stateID, distrib);
			}
			
			
		}
		
		public List<FooterData> GetSpecificFooters(bool bShouldForceReloadFromBundle) {
			if (footersList == null) {
				load(bShouldForceReloadFromBundle);
			}
			return footersList;
		}
		
		/// <summary>
		/// Priority order: incentiveToItems when the player has gone long enough without an item
		/// purchase, then the given state, then defaultAndroid on Android, then default.
		/// </summary>
		public Dictionary<FooterType, double> GetFooterTypesDistributionForState(string state, bool bShouldForceReloadFromBundle) {
			
			if (footersDistrib == null) {
				load(bShouldForceReloadFromBundle);
			}
			
			Dictionary<FooterType, double> res = null;
			
			// Example: with 5 playing days without a purchase and a setting of 3, incentiveToItems
			// wins even when the state has its own entry.
			if (scene.ItemsManager.GetPlayingDaysNumWithoutItemPruchase() >= scene.DbManager.GameSettings.GetInt("FooterNumPlayinsDaysIncentiveToItems")
				&& footersDistrib.ContainsKey("incentiveToItems")) {
				res = footersDistrib["incentiveToItems"];
			} else if (state != null && footersDistrib.ContainsKey(state)) {
				res = footersDistrib[state];
			} else if (scene.Config.EnvIsAndroid && footersDistrib.ContainsKey("defaultAndroid")) {
				res = footersDistrib["defaultAndroid"];
			} else if (footersDistrib.ContainsKey("default")) {
				res = footersDistrib["default"];
			}
			
			// Null when no key matches, including when state is null and neither default key
			// exists.
			return res;
		}
		
		public override void Destroy() {
			base.Destroy();
		}
		
		public void OnUpdateFromServer(Hashtable htNew) {
			if (htNew != null) {
				localSave(scene.JsonParser.EncodeHashtable(htNew));
			}
		}
	}
}
