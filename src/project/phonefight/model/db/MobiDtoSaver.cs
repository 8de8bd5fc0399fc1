/*
 * Keeps the player's MobiDto in a local binary file and tracks whether the server copy needs
 * updating. A System.Timers timer, started in the constructor, hands each tick to the next frame
 * through scene.Framer. There, localSave writes the file only if needsLocalSave is set and then
 * restarts the timer. distantSave requests an updateMobiDto service call when needsDistantSave is
 * set, and the two server callbacks either store the returned DTO or set that flag again.
 * LoadMobiDto reads the file at start, creating and saving a default DTO when there is none.
 */
namespace com.nordevo.project.phonefight.model.db
{
	
	using UnityEngine;
	
	using System;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Timers;
	
	using com.nordevo.fw.unity.model;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.fw.unity.utils;
	using com.nordevo.project.phonefight;
	using com.nordevo.project.phonefight.model.user.dto;
	using com.nordevo.project.phonefight.notif;
	
	public class	MobiDtoSaver : NotifDispatcher
	{
		/// <summary>
		/// An empty JSON object used to build a blank MobiDto when no file exists.
		/// </summary>
		const string	_DEFAULT				= "{}"; 
		
		const String	LOCAL_FILE_NAME			= "mobi.mob";
		
		private object	_locker					= new object();	// To lock critical code execution
		
		/// <summary>
		/// -1 means the persisted flag has not been read yet; after the first read it holds 0 or 1.
		/// </summary>
		private int		_iNeedsDistantSave		= -1;

		/// <summary>
		/// Cleared only after a successful write, so a failed write is tried again at the next
		/// tick.
		/// </summary>
		private bool	needsLocalSave;

		private System.Timers.Timer		timer;

		private ElapsedEventHandler		timerHandler;

		// ===================================================================================================================
		// +++
		// +++  Singleton ...
		// +++
		// ===================================================================================================================
		
		public MobiDtoSaver ()
		{
			// The handler is created once so that __________destroyTimer can unsubscribe the same
			// delegate.
			timerHandler	= new ElapsedEventHandler(onTimer);
			// onTimer will be called from there
			this.startTimer();
		}
		
		// ===================================================================================================================
		// +++
		// +++  Accessors ...
		// +++
		// ===================================================================================================================

		MainScene	scene			{ get { return	MainScene.Scene; } }

		String		fqFileName		{ get { return	scene.Config.GetVar("SettingsAppResourcesPath") + "/" + LOCAL_FILE_NAME; } }

		MobiDto		gameMobiDto		{ get { return	scene.MobiManager.Dto; } }

		// ===================================================================================================================
		// +++
		// +++  Private debug ...
		// +++
		// ===================================================================================================================
		
		void debug(System.Object message) { }

		// ===================================================================================================================
		// +++
		// +++  Ask for persisting state of mobi on server ...
		// +++
		// ===================================================================================================================
		bool	needsDistantSave {
			get {
				// Read lazily from PPHelper under a key built from the scene id, defaulting to 0.
				if (_iNeedsDistantSave<0) {

					_iNeedsDistantSave	= scene.PPHelper.GetIntSafe("MobiDtoSaver__" + scene.SceneID, 4 /*int*/, 0);
				}
				
				return _iNeedsDistantSave==1;
			}
			set {
				// PPHelper is written and saved only when the value changes; setting true when it
				// is already 1, or false when it is already 0, does nothing.
				if (value && _iNeedsDistantSave==1 || !value && _iNeedsDistantSave==0)	return;
				
				_iNeedsDistantSave	= value ? 1 : 0;
				scene.PPHelper.SetIntSafe("MobiDtoSaver__" + scene.SceneID, _iNeedsDistantSave, 4 /*int*/);
				scene.PPHelper.Save();
			}
		}


		// ===================================================================================================================
		// +++
		// +++  Load / Save MobiDto ...
		// +++
		// ===================================================================================================================

		private void localSave(MobiDto dto) {

			debug("localSave(" + (dto==null ? "null" : "dto passed") + ") ==> needs = " + needsLocalSave);
			// No save if nothing to save
			if (!needsLocalSave) {
				this.startTimer();
				return;
			}

			lock (_locker) {	// To lock critical code execution

				// Without an argument, the current game DTO is written.
				if (dto==null) dto = gameMobiDto;
				
				// Uses the same temporary-file-then-rename write as the missions file, with up to
				// 20 attempts 1 ms apart; after the last failure needsLocalSave stays true.
				bool b_done = false;
				int nRetriesMax = 20;
				int nLocalSaveLoop = 0;
				while (!b_done) {	// Will Stay here until saving task is properly performed. Is "safe" version of local save.
					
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
						Stream _outputStream	= File.Open(s_tempFile, FileMode.Create);
						BinaryFormatter _bFormatter	= new BinaryFormatter();
						IJsonSerializedObject o_datas = new JsonSerializedObjectSec();
						o_datas.Version = 1;
						o_datas.SerializedObject = dto.ToJson();
						_bFormatter.Serialize(_outputStream, o_datas);
						_outputStream.Close();
						if (System.IO.File.Exists(fqFileName)) {
							System.IO.File.Delete(fqFileName);
						}
						System.IO.File.Move(s_tempFile, fqFileName);
						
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
				
				if (b_done) {

					needsLocalSave	= false;
					
				}

				// The timer is restarted whether or not the write succeeded.
				this.startTimer();
			}
		}

		private void localSave() {
			localSave(null);
		}

		private void distantSave() {

			// Nothing done offline has yet been transferred to server
			if (gameMobiDto.MobiID==null && needsDistantSave) {
				needsDistantSave = false;
			}

			debug("distantSave() ==> needs = " + needsDistantSave);
			// No save if nothing to save
			if (!needsDistantSave) {
				return;
			}

			// The flag is cleared as soon as the call is requested;
			// _____onUpdateMobiDtoOnServerError sets it again if the call fails.
			scene.DispatchNotif(new ServiceCallNotif("updateMobiDto", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));

			needsDistantSave	= false;
		}
		
		private MobiDto initMobiDto(string UDID, string defaultMobiName) {
			debug("initMobiDto('" + UDID + "', '" + defaultMobiName + "')");

			MobiDto	dto	= new MobiDto();
			// The blank DTO is written to disk at once and flagged for the server.
			dto.FromJson(_DEFAULT);
			dto.UDID	= UDID;
			dto.Name	= defaultMobiName;	// Mobi Dto will be loaded from server anyway just after ...

			needsLocalSave	= true;
			this.localSave(dto);
			
			needsDistantSave = true;
			
			return	dto;
		}
		
		public void SetNeedsSave() {
			 needsLocalSave = needsDistantSave = true;
		}

		public void SaveNow(bool onlyDistant) {
			debug("SaveNow(onlyDistant = " + onlyDistant + ")");
			// onlyDistant skips the local write but still runs distantSave.
			if (!onlyDistant) {
				localSave();
			}
			distantSave();
		}

		public void SaveNow() {
			SaveNow(false);
		}

		public MobiDto LoadMobiDto(string UDID, string defaultMobiName) {

			debug("LoadMobiDto('" + UDID + "', '" + defaultMobiName + "')");

			string	jsonDtoStr	= FileUtils.DeserializeFile(fqFileName);
			
			// A null result, for a missing or unreadable file, creates and saves a fresh DTO.
			if (jsonDtoStr==null) {
				
				debug("Local MobiDto File Does Not Exist");
				
				return initMobiDto(UDID, defaultMobiName);
				
			}

			MobiDto dto = new MobiDto ();
			dto.FromJson(jsonDtoStr);

			/// Ignoring serialization Errors; Reset probable Vars ...
			if (dto.UDID!=UDID) {
				DebugUtils.ERROR("Local MobiDto ERROR: UDID incorrect !");
				dto.UDID	= UDID;
			}

			if (dto.Name==null) {
				DebugUtils.ERROR("Local MobiDto ERROR: Name incorrect !");
				dto.Name	= defaultMobiName;
			}
			
			return dto;
		}
		
		// ===================================================================================================================
		// +++
		// +++  Auto Save mobi dto ...
		// +++
		// ===================================================================================================================
		
		void startTimer() {

			if (timer==null) {
				timer			= new System.Timers.Timer();
				timer.Elapsed	+= timerHandler;
			}

			timer.Stop();
			// Stopping first restarts the countdown, and a setting of 30 seconds gives 30000 ms;
			// System.Timers.Timer rejects an interval of 0 or less.
			timer.Interval	= scene.DbManager.GameSettings.GetInt("MobiDtoLocalSaveIntervalInSeconds") * 1000;
			timer.Start();
		}

		public void __________destroyTimer() {
			if (timer==null)	return;

			// Cancels a tick already deferred to the next frame before the timer is unhooked and
			// disposed.
			scene.Framer.CancelDeferedCall(new NotifHandler(onTimerDefered));

			timer.Elapsed	-= timerHandler;
			timer.Stop();
			timer.Dispose();
			timer			= null;
		}
		
		/// <summary>
		/// Elapsed fires on a thread-pool thread. The timer is stopped so that ticks do not pile
		/// up, and the save moves to the next frame, where localSave restarts the timer.
		/// </summary>
		private void onTimer(object source, ElapsedEventArgs e) {
			((System.Timers.Timer)source).Stop();
			scene.Framer.DeferCallForNextFrame(new NotifHandler(this.onTimerDefered));
		}
		
		void onTimerDefered(Notif n) {

			debug("onTimerDefered => periodic localSave launched");

			this.localSave();
		}
		
		// ===================================================================================================================
		// +++
		// +++  Destroy ...
		// +++
		// ===================================================================================================================
		
		public override void Destroy() {
			// Destroy your objects here but do not forget to call base.Destroy() !!
			// Typical example: __________destroyTimer();
			
			__________destroyTimer();

			base.Destroy();
		}

		// ===================================================================================================================
		// +++
		// +++  Services calls ACKs ...
		// +++
		// ===================================================================================================================

		public void _____onUpdateMobiDtoOnServerResult(MobiDto dto) {
			// The server's copy is written locally first and then merged into the in-game DTO; a
			// null result changes nothing.
			if (dto != null) {
				this.needsLocalSave = true;
				this.localSave(dto);
				gameMobiDto.UpdateWithMobiFromServer(dto);
			}
		}
		public void _____onUpdateMobiDtoOnServerError(Error error) {
			this.needsDistantSave	= true;
		}
		
	}
}
