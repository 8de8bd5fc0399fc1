/*
 * Caches fight data as a Hashtable decoded from JSON. The JSON comes from the local fight file
 * when that can be read, and otherwise from the bundled dbFight asset, which is copied to the
 * local file. OnUpdateFromServer writes server data through the same save path. A completed save
 * drops the cache, so the next HashData call decodes the file again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Threading;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.core;
using com.nordevo.fw.unity.notif;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.nordevo.project.phonefight.model.db {
	public class FightDataSaver : NotifDispatcher {
		private const string LOCAL_FILE_NAME = "fight.mob";
		
		private Hashtable htData;
		object _locker = new object();
		
		public FightDataSaver() {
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
		
		/// <summary>
		/// Every step is logged as a warning with a class prefix, including the full loaded
		/// contents.
		/// </summary>
		private void debug(object message) {
			DebugMM.BEN.LogWarning("[FightDataSaver] :: " + message);
		}
		
		private void localSave(string s) {
			debug("localSave()");
			if (s == null) {
				return;
			}
			
			
			// One save at a time, so a concurrent update cannot interleave with a bundle copy.
			lock (_locker) {
				
	
				bool saveComplete = false;
				int maxTry = 20;
				int saveTry = 0;
				
				while (!saveComplete) {
	
	
					//Let's save on a temporary file, to prevent corruption if new file does not work	
					string tmpFqFileName = fqFileName + "_" + DateTime.Now.Ticks;
					bool fileExists = false;
					
					// Picks a tick-suffixed temporary name that does not exist yet, sleeping 1 ms
					// between tries so the tick count changes.
					while (!fileExists) {
						if (File.Exists(tmpFqFileName)) {
							System.Threading.Thread.Sleep(1);
							tmpFqFileName = fqFileName + "_" + DateTime.Now.Ticks;
						} else {
							fileExists = true;
						}
					}
					
					try {
						
						
						
						// The real file is deleted and replaced only after the temporary file is
						// fully written. If any step throws, the whole attempt is retried, up to
						// 20 times, before the save is abandoned.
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
	
						// The cache is dropped so that the next read reflects what was saved.
						htData = null;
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
		/// A null result from the local file, or the force flag, switches to the bundled asset, and
		/// that asset is saved locally before it is decoded.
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
				contents = scene.AssetsManager.GetString("dbFight", "/");
				localSave(contents);
			} else {
				debug("Local File Exists AND IS LOADED");
			}
			
			debug(contents);
			
			htData = scene.JsonParser.DecodeToHashtable(contents);
		}
		
		/// <summary>
		/// Loads only when nothing is cached; otherwise the force flag is ignored.
		/// </summary>
		public Hashtable HashData(bool bShouldForceReloadFromBundle) {
			if (htData == null) {
				load(bShouldForceReloadFromBundle);
			}
			return htData;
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
