/*
 * Supplies a cached Hashtable decoded from JSON. The JSON is read from a local file, or from the
 * bundled dbFakeMobis asset when the file is missing or a reload is forced, and that asset is then
 * written to the local file. OnUpdateFromServer encodes new data and saves it the same way. A
 * successful save clears the cache, so the next HashData call decodes the saved file.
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
	public class FakeMobisSaver : NotifDispatcher {
		private const string LOCAL_FILE_NAME = "fakemobis.mob";
		
		private Hashtable htData;
		/// <summary>
		/// Serialises saves so that two writers do not interleave on the file.
		/// </summary>
		object _locker = new object();
		
		public FakeMobisSaver() {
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
		/// Writes to a temporary file first and replaces the real file only after serialisation
		/// succeeds, so a failed write leaves the old file in place. The text is wrapped in a
		/// JsonSerializedObjectSec with Version 1 and written with BinaryFormatter. Up to 20
		/// attempts are made, 1 ms apart; after the last failure the save is dropped and only a log
		/// entry remains.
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
					
					// Repeats until the tick-suffixed name is unused; the 1 ms sleep lets
					// DateTime.Now.Ticks move on.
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
	
						// Clearing the cache makes the next read decode the file just saved.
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
		/// With the force flag set, the local file is skipped and the bundled asset overwrites it.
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
				contents = scene.AssetsManager.GetString("dbFakeMobis", "/");
				localSave(contents);
			} else {
				debug("Local File Exists AND IS LOADED");
			}
			
			debug(contents);
			
			htData = scene.JsonParser.DecodeToHashtable(contents);
		}
		
		/// <summary>
		/// The force flag only matters when nothing is cached.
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
