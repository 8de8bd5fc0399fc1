/*
 * Holds a remote file's type and uri and the local assets it maps to, keyed by asset id.
 * InitWithJson reads these from a parsed JSON hashtable with "type", "uri" and an "assets" list,
 * each entry initialising one LocalAssetData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.file
{
	public class DistantAssetData
	{
		public FileType Type;
		public string Uri;
		
		private Dictionary<string, LocalAssetData> lads = new Dictionary<string, LocalAssetData>();
		
		public DistantAssetData ()
		{
		}
		
		public void AddLocalAsset(LocalAssetData lad) {
			// A repeated asset id keeps the first entry and drops the later one.
			if(lads.ContainsKey(lad.Id)) return;
			lads.Add (lad.Id, lad);
		}
		
		public void InitWithJson(Hashtable jsdata) {
			Type = com.nordevo.fw.unity.file.FileType.GetFileType((string)jsdata["type"]);
			Uri = (string)jsdata["uri"];
			LocalAssetData lad;
			Hashtable jsadata;
			int max = ((ArrayList)jsdata["assets"]).Count;
			for (int i = 0; i < max; i++) {
				jsadata = (Hashtable)(((ArrayList)jsdata["assets"])[i]);
				lad = new LocalAssetData();
				lad.Init(jsadata);
				AddLocalAsset(lad);
			}
		}
		
		public Dictionary<string, LocalAssetData> GetLocalAssets() {
			return lads;
		}
		
		public List<string> GetLocalAssetsIDs() {
			return new List<string>(lads.Keys);
		}
	}
}
