/*
 * Turns sound requests into JSON commands sent to the native layer through Scene.NativeBridge.
 * Before a command is sent, each asset id is checked against Scene.Config: it must be an audio
 * asset whose first file is audio. Background music is tracked by the id in sCurPlayingBgAssetId,
 * which stays set while background sound is off, so switching it back on replays the same track.
 * The on/off flags are loaded in the constructor and saved on every change, under keys built from
 * the scene id.
 */
using System;
using System.Text;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.model.dto;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.fw.unity.model
{
	public class SoundManager : AbstractModel
	{
		public const string SoundManagerActorID = "SoundManager";
		
		// ------------------------------------------ CONSTANTS
		
		private const float _BG_VOL_DEFAULT		= 0.35f;
		
		// ------------------------------------------ PROPERTIES
		
		private string				sCurPlayingBgAssetId;
		
		/// <summary>
		/// Volume saved by SwitchBgVolOff for SwitchBgVolOn to restore; 0 means nothing has been
		/// saved.
		/// </summary>
		private float				prevSwitchBgVol;
		
		// ------------------------------------------ CONFIG MODEL
		
		private float				bgVol 			= _BG_VOL_DEFAULT;
		
		// ------------------------------------------ SAVED MODEL
		
		private bool				isOnBg			= true;
		private bool				isOnFx			= true;
		
		// ------------------------------------------ TECH PROPERTIES
		
		private bool				isFirstCall 	= true;
		
		// ------------------------------------------ CONSTRUCTEUR
		
		public SoundManager(string sceneID) : base(SoundManagerActorID, sceneID)
		{
			loadSettings();
		}
		
		// ------------------------------------------ GETTERS / SETTERS	
		
		public bool IsOnBg {
			get { return isOnBg; }
			// Turning off sends AudioStopBg but keeps the recorded id. Turning on clears the id
			// before calling PlayBackground, because that method returns at once when asked for
			// the id it already holds.
			set { isOnBg = value; saveSettings(); if(!isOnBg) nativeBridge.CallNative("{\"type\":\"AudioStopBg\"}"); else if(sCurPlayingBgAssetId != null) { string id = sCurPlayingBgAssetId; sCurPlayingBgAssetId = null; PlayBackground(id); } }
		}
		
		public bool IsOnFx {
			get { return isOnFx; }
			set { isOnFx = value; saveSettings(); }
		}
		
		public void PlayFX(string assetID) {
			
			checkFirstCall();
			
			if(isOnFx == false) {
				DebugFW.LOG_SOUND("Will not play FX '"+assetID+"' (isOnFx = "+isOnFx+")");
				return;
			}
			
			LocalAssetData asset = config.GetLocalAssetData(assetID);
			
			if(asset == null) {
				DebugFW.LOG_SOUND("Will not play FX '"+assetID+"' (unknown asset id)");
				return;
			}
			
			if(asset.Type != AssetType.AUDIO) {
				DebugFW.LOG_SOUND("Will not play FX '"+assetID+"' (asset is not SOUND ASSET)");
				return;
			}
			
			// Only the first file is used, so Files must hold at least one entry.
			FileData	file	= asset.Files[0];

			if(file == null) {
				DebugFW.LOG_SOUND("Will not play FX '"+assetID+"' (unknown file)");
				return;
			}
			
			if(file.Type != FileType.AUDIO) {
				DebugFW.LOG_SOUND("Will not play FX '"+assetID+"' (file is not SOUND FILE)");
				return;
			}
			
			DebugFW.LOG_SOUND("Will play FX '"+assetID+"' (message sent to native)");
			
			StringBuilder sb = new StringBuilder();
			// Id and file name go in as they are: id click with file click.mp3 gives
			// {"type":"AudioPlayFx", "param":{"id":"click", "file":"click.mp3"}}.
			sb.Append("{\"type\":\"AudioPlayFx\", \"param\":{\"id\":\"");
			sb.Append(assetID);
			sb.Append("\", \"file\":\"");
			sb.Append(file.Name);
			sb.Append("\"}}");
			nativeBridge.CallNative(sb.ToString());
		}
		
		public void PlayBackground(string assetID) {
			
			// This check runs before checkFirstCall, so a repeated id does nothing at all, even
			// while background sound is off.
			if(sCurPlayingBgAssetId == assetID)
				return;
			
			checkFirstCall();
			
			LocalAssetData asset = config.GetLocalAssetData(assetID);
			
			if(asset == null || asset.Type != AssetType.AUDIO)
				return;
			
			FileData	file	= asset.Files[0];
			
			if(file == null || file.Type != FileType.AUDIO)
				return;
			
			// The id is recorded before the isOnBg test, so a track requested while background
			// sound is off starts once IsOnBg is set to true.
			sCurPlayingBgAssetId = assetID;
			
			if(isOnBg == false) {
				return;
			}
			
			StringBuilder sb = new StringBuilder();
			sb.Append("{\"type\":\"AudioPlayBg\", \"param\":{\"id\":\"");
			sb.Append(assetID);
			sb.Append("\", \"file\":\"");
			sb.Append(file.Name);
			sb.Append("\"}}");
			nativeBridge.CallNative(sb.ToString());
		}
		
		public void StopBackground() {
			
			if(sCurPlayingBgAssetId == null)
				return;
		
			// Clearing the id keeps a later IsOnBg = true from resuming this track.
			sCurPlayingBgAssetId = null;
			
			nativeBridge.CallNative("{\"type\":\"AudioStopBg\"}");
		}
		
		public float BgVolume {
			get { return bgVol; }
			// The float is cast to double before concatenation; the text form uses the invariant
			// culture, so the decimal separator is always a dot.
			set { bgVol = value; nativeBridge.CallNative("{\"type\":\"AudioSetBgVolume\", \"param\":{\"volume\":"+((double)bgVol).ToString(System.Globalization.CultureInfo.InvariantCulture)+"}}"); }
		}
		
		/// <summary>
		/// Restores the volume saved by SwitchBgVolOff, or 0.35 if none was saved, and acts only
		/// while the volume is 0; for example, 0.6 switched off and then on gives 0.6 again.
		/// </summary>
		public void SwitchBgVolOn() {
			
			if(bgVol != 0)
				return;
			
			if(prevSwitchBgVol == 0)
				prevSwitchBgVol = _BG_VOL_DEFAULT;
			
			BgVolume = prevSwitchBgVol;
		}
		
		public void SwitchBgVolOff() {
			
			if(bgVol == 0)
				return;
			
			prevSwitchBgVol = BgVolume;
			BgVolume = 0;
		}
		
		private NativeBridge	nativeBridge	{ get { return Scene.NativeBridge; } }
		private Config			config			{ get { return Scene.Config; } }
		
		// ---------------------------------------------------------------
		// HELPERS
		// ---------------------------------------------------------------
		
		private void checkFirstCall() {
			
			// Runs once per instance: on the first PlayFX call, or on the first PlayBackground
			// call for an id other than the one recorded.
			if(isFirstCall == false)
				return;
			
			isFirstCall = false;
			BgVolume	= bgVol; // force native to set volume
		}
		
		// --- Settings
		
		private void	loadSettings() {
			// A missing key reads as 1 (on); any stored value other than 1 means off.
			isOnBg	= Scene.PPHelper.GetInt("SoundManager_Bg_"+Scene.SceneID, 1) == 1 ? true : false;
			isOnFx	= Scene.PPHelper.GetInt("SoundManager_Fx_"+Scene.SceneID, 1) == 1 ? true : false;
		}
		
		private void	saveSettings() {
			Scene.PPHelper.SetInt("SoundManager_Bg_"+Scene.SceneID, (isOnBg == true ? 1 : 0));
			Scene.PPHelper.SetInt("SoundManager_Fx_"+Scene.SceneID, (isOnFx == true ? 1 : 0));
			
			Scene.PPHelper.Save();
		}
	}
}
