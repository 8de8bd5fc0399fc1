/*
 * Runs transitions between configured states, each state being a set of UI objects. SetState
 * checks the request, locks the view if configured and takes one of three paths. The first
 * transition loads assets behind the main loader and then opens UIs. Later ones either load, close
 * the old UIs and open the new ones, or close, load and open, as
 * Scene.Config.MustLoadStateBeforeClose decides for the next state. Each phase ends in a
 * notification handler that starts the next phase, with StateNotif events at every start and end.
 * Per-UI delays run on System.Timers timers whose hits are queued under timersLock and replayed
 * from a next-frame call.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using com.nordevo.fw.unity.model.dto;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using System.Timers;


namespace com.nordevo.fw.unity.model {
	public class StatesManager : AbstractModel {
		
		// ------------------------------------------ CONSTANTS
		
		public const string StatesManagerActorID = "StatesManager";
		
		// ------------------------------------------ PROPERTIES
		
		public bool 										LockViewOnChange;
		
		///
		
		private bool 										mainLoaded;
		/// <summary>
		/// Loader UI shown while assets load. It is kept in uis while it exists and is built
		/// without the open/close listeners, so it is never counted in a phase.
		/// </summary>
		private UI 											loader;
		/// <summary>
		/// Counters for the current close and open phases; a phase ends when its done count reaches
		/// its target. nbToOpen &gt; nbOpened also tells onTimerDefered whether a queued UI is to
		/// be opened or closed.
		/// </summary>
		private int 										nbToClose;
		private int 										nbToOpen;
		private int 										nbClosed;
		private int 										nbOpened;
		private String 										prevState;
		private String 										currentState;
		/// <summary>
		/// Target of the running transition; set by SetState and cleared by openUIs once that state
		/// becomes current.
		/// </summary>
		private String 										nextState;
		/// <summary>
		/// Every built UI by id, the loader included while it exists. GetUI looks here, so a UI
		/// already present is reused rather than rebuilt.
		/// </summary>
		private Dictionary<string, UI>			 			uis;
		private System.Timers.ElapsedEventHandler			timerHandler;
		/// <summary>
		/// Pending delay timers, each mapped to the UI it will open or close; timer callbacks read
		/// this map, hence timersLock.
		/// </summary>
		private Dictionary<System.Timers.Timer, UI> 		timers		= new Dictionary<System.Timers.Timer, UI>();
		private object										param;
		/// <summary>
		/// UIs whose delay has elapsed and that wait for onTimerDefered; the list is swapped for a
		/// new one under timersLock.
		/// </summary>
		private List<UI>									deferedProcessedUIs;
		private bool										isRunning;
		private readonly object								timersLock	= new object();
		
		public StatesManager(string sceneID): base(StatesManagerActorID, sceneID) {
			uis 			= new Dictionary<String, UI>();
			timerHandler 	= new System.Timers.ElapsedEventHandler (onTimer);
			LockViewOnChange= Scene.Config.ShouldLockViewOnStateChange();
		}
		
		// ------------------------------------------ PUBLIC METHODS
		
		public void SetDefaultState() {
			SetState(Scene.Config.DefaultState);
		}

		public void SetState(String stateID) {
			SetState(stateID, null);
		}
		
		public bool IsRunning {
			get { return isRunning; }
		}
		
		public void SetState(String stateID, object param) {
			
			if(!Scene.Config.HasState(stateID)) {
				DebugFW.ERROR("State '"+stateID+"' introuvable !");
				return;
			}

			// Only one transition runs at a time: a request made during one is dropped, not
			// queued.
			if(isRunning) {
				DebugFW.ERROR("StatesManager is already running (openning '" + CurrentState + "') ! Cant open '" + stateID + "' !");
				return;
			}
			
			// Asking for the current state only forwards a non-null param to every UI held in uis.
			if(stateID == currentState) {
				DebugFW.WARN("State '"+stateID+"' deja ouvert !");
				if(param != null) {
					foreach(UI ui in GetOpenedUIs()) {
						ui.SetParams(param);
					}
				}
				return;
			}

			isRunning = true;

			if(LockViewOnChange)
				Scene.LockView(true);
	
			// Unhooks, stops and disposes any timer still registered, then starts over with an
			// empty map and an empty queue.
			lock(timersLock) {
				foreach(Timer timer in timers.Keys) {
					timer.Elapsed	-= timerHandler;
					timer.Stop();
					timer.Dispose();
				}
				timers				= new Dictionary<Timer, UI>();
				deferedProcessedUIs	= new List<UI>();
			}
			
			Scene.Framer.DeferCallForNextFrame(onTimerDefered);
			
			nextState	= stateID;
			this.param	= param;
			
			// The first transition always goes through the main loader, whatever the state's own
			// load order.
			if(mainLoaded == false) {
				
				loadState(stateID, Scene.Config.GetStatesMainLoader());
				
			}
			else if(Scene.Config.MustLoadStateBeforeClose(nextState) == true)
				loadState(nextState, null);

			else
				closeUIs(Scene.Config.GetStateUisToClose(nextState));
		}
		
		public void SetPrevState() {
			if(prevState != null)
				SetState(prevState);
		}
		
		public UI GetUI(String id) {
			
			UI ui = null;
			uis.TryGetValue(id, out ui);
			
			return ui;
		}
		
		public List<UI> GetOpenedUIs() {
			// Returns every non-null UI held in uis, including built but unopened ones and the
			// loader; ui.Opened is not checked.
			List<UI> list = new List<UI>();
			foreach(KeyValuePair<string, UI> pair in uis) {
				if(pair.Value != null)
					list.Add(pair.Value);
			}
			return list;
		}

		public List<string> GetOpenedUIsNames() {
			List<string> list = new List<string>();
			foreach(KeyValuePair<string, UI> pair in uis) {
				if(pair.Value != null)
					list.Add(pair.Value.Name);
			}
			return list;
		}
		
		public Dictionary<string, string> GetStateAttibutes(string stateID) {
			
			Dictionary<string, string> dic = new Dictionary<string, string>();
			
			Hashtable node = Scene.Config.GetStateNode(stateID);
			
			// Only keys starting with a dash are kept, without the dash, and values left blank
			// after trimming are dropped: -title = " Menu " gives title = Menu. Keys and values
			// must be strings, or the casts throw.
			foreach (DictionaryEntry entry in node) {
				
				string param = (string)entry.Key;
				
				if(param.StartsWith("-") == false)
					continue;
				
				param	= param.Substring(1);
				
				string value = ((string)entry.Value).Trim();
				
				if(value.Length > 0)
					dic.Add(param, value);
			}
			
			return dic;
		}

		// ------------------------------------------ PUBLIC GETTERS
			
		public String PrevState {
			get { return prevState; }
		}
		
		public String CurrentState {
			get { return currentState; }
		}
		
		public String NextState {
			get { return nextState; }
		}
		
		
		// ------------------------------------------ PRIVATE METHODS
		
		private void loadState(string id, string loaderUiId) {
			
			DispatchNotif(new StateNotif("onStartLoadingState", prevState, currentState, nextState, null, param));
			
			if(loaderUiId == null)
				loaderUiId = Scene.Config.GetStatesMainLoader();
			
			// The earlier loader is unhooked before Close, so its closing does not fire
			// onLoaderClosed for this load.
			if(loader != null) {
				
				loader.RemoveNotifListener("onEndUiClose", onLoaderClosed);
				
				if(loader.Parent != null)
					loader.Parent.RemoveChild(loader);
				
				loader.Close();
			}


			List<System.Collections.Hashtable> nodes = Scene.Config.GetStateAssetsNodes(id, false, mainLoaded == false);
			Scene.AssetsManager.AddNotifListener("all_complete", onAssetsLoaded);
			Scene.AssetsManager.AddNotifListener("progress", onAssetsProgress);
			
			List<string> ids = new List<string>();
			
			foreach (System.Collections.Hashtable node in nodes) {
				ids.Add((String)node["-id"]);
			}

			// The loader is shown only when StackAssetsForUis returns at least one entry. When it
			// returns none, or buildUI fails, onAssetsLoaded calls onLoaderClosed itself.
			bool mustDisplayLoader 	= Scene.AssetsManager.StackAssetsForUis(ids, null).Count > 0;
				
			if(mustDisplayLoader) {
				
				loader = buildUI(loaderUiId, false);
				
				if(loader != null) {
					loader.AddNotifListener("onEndUiClose", onLoaderClosed);
					loader.Open();
				}
			}
			
			Scene.AssetsManager.StartLoad();
		}
		
		private void listenUI(UI ui, bool listen) {
			
			if(listen) {
				ui.AddNotifListener("onEndUiOpen", onUIOpened);
				ui.AddNotifListener("onEndUiClose", onUIClosed);
			}
			else {
				ui.RemoveNotifListener("onEndUiOpen", onUIOpened);
				ui.RemoveNotifListener("onEndUiClose", onUIClosed);
			}
		}
		
		private UI buildUI(string uiId, bool listen) {
			
			UI ui = GetUI(uiId);
			
			// A UI already in uis is returned as it is, without re-reading its configuration or
			// applying param.
			if(ui == null) {
				
				string className	= Scene.Config.GetUiClassName(uiId);
				
				object uiObj		= null;
				
				if(uiObj == null) {
					// Any failure to find or instantiate the class, which needs a parameterless
					// constructor, leaves uiObj null, so the error branch runs and null is
					// returned.
					try {
						Type uiType = ClassUtils.GetType(className);
						if(uiType != null)
							uiObj = Activator.CreateInstance(uiType);
					}
					catch (Exception) {};
				}
				
				
				
				if(uiObj is UI) {
					
					ui					= (UI) uiObj;
					ui.Name				= uiId;

					if(listen) {
						listenUI(ui, true);
					}
					
					Scene.UisContainer.AddChild(ui);
					uis.Add(uiId, ui);
					
					ui.ConfData	= new Dictionary<string, string>();
					
					System.Collections.Hashtable node = Scene.Config.GetUiNode(uiId);
					
					// ConfData gets each dash-prefixed key of the UI node, with the dash removed
					// and the value passed through Config.ParseValue; its level entry later sets
					// depth order.
					foreach (DictionaryEntry entry in node) {
						
						string key = (string)entry.Key;
						
						if(key.StartsWith("-") == false)
							continue;
						
						key	= key.Substring(1);
						
						ui.ConfData.Add(key, Scene.Config.ParseValue((string)entry.Value));
					}

					if(param != null) {
						ui.SetParams(param);
					}
					
					MainBen.DebugOptimStart("INITIALIZE UI '"+uiId+"'");
					
					ui.InitializeUI();
					
					MainBen.DebugOptimEnd("INITIALIZE UI '"+uiId+"'");
					
				}
				else {
					DebugFW.ERROR("[StatesManager] Impossible d'instancier l'UI '"+className+"' !");
				}

			}
			
			return GetUI(uiId);
		}
		
		private void openUIs(List<string> uis) {
			
			// The state switch happens here: the next state becomes current, and nextState is
			// cleared before onStartStateOpen is sent.
			prevState			= currentState;
			currentState		= nextState;
			
			nextState = null;
			
			DispatchNotif(new StateNotif("onStartStateOpen", prevState, currentState, nextState, null, param));
			
			nbOpened			= 0;
			nbToOpen			= 0;
			
			List<UI> uisToOpen = new List<UI>();
			
			UI ui;
			
			foreach(string uiId in uis) {
				
				ui = buildUI(uiId, true);
				
				// UIs that are already open are kept rather than reopened, and only receive the
				// new param.
				if(ui != null && !ui.Opened)
					uisToOpen.Add(ui);
				else if(ui != null && ui.Opened && param != null)
					ui.SetParams(param);
				
			}

			updateUIsDepths();
			
			nbToOpen = uisToOpen.Count;
			
			// With nothing to open, a null call to onUIOpened ends the transition at once.
			if(nbToOpen == 0) {
				onUIOpened(null);
			}
			else {
				
				// Delays come from the config in seconds: 0.5 gives a 500 ms timer, and a missing
				// or zero delay opens the UI at once.
				Dictionary<string, double> delays = Scene.Config.GetStateDelays(currentState, false);
				
				foreach(UI toOpen in uisToOpen) {
										
					double delay = 0;
					delays.TryGetValue(toOpen.Name, out delay);

					if(delay > 0) {
						Timer timer = new Timer(delay*1000);
						timer.Elapsed += timerHandler;
						lock(timersLock) timers.Add(timer, toOpen);
						timer.Start();
					}
					else {
						openUI(toOpen);
					}
				}
			}
		}

		private void closeUIs(List<string> uis) {
			
			DispatchNotif(new StateNotif("onStartStateClose", prevState, currentState, nextState, null, param));
			
			nbClosed			= 0;
			nbToClose			= 0;
			
			List<UI> uisToClose = new List<UI>();

			UI ui;
			
			// Ids with no built UI are skipped and not counted.
			foreach(string uiId in uis) {
				
				ui = GetUI(uiId);
				
				if(ui != null)
					uisToClose.Add(ui);
				
			}
			
			nbToClose = uisToClose.Count;
			
			if(nbToClose == 0) {
				onUIClosed(null);
			}
			else {
				
				// Close delays are looked up for the state being left, which currentState still
				// holds here.
				Dictionary<string, double> delays = Scene.Config.GetStateDelays(currentState, true);
				
				foreach(UI toClose in uisToClose) {
					
					double delay = 0;
					delays.TryGetValue(toClose.Name, out delay);

					if(delay > 0) {
						Timer timer = new Timer(delay*1000);
						timer.Elapsed += timerHandler;
						lock(timersLock) timers.Add(timer, toClose);
						timer.Start();
					}
					else {
						closeUI(toClose);
					}
				}
			}
		}
		
		private void updateUIsDepths() {
			
			List<UI> filtered = new List<UI>();
			
			foreach(UI ui in uis.Values) {
				if(ui != null && ui.Parent == Scene.UisContainer)
					filtered.Add(ui);
			}
			
			// After sorting, each UI's child index is set to its position in the sorted list,
			// starting at 0.
			filtered.Sort(new UiDepthComparer());
			
			for(int i = 0; i < filtered.Count; ++i) {
				if(filtered[i].Parent != null)
					filtered[i].Parent.SetChildIndex(filtered[i], i);
			}
		}

		/// <summary>
		/// May run on a thread-pool thread, so the UI is only queued under timersLock, and Open or
		/// Close happen later from onTimerDefered. A timer that is not in the map queues nothing.
		/// </summary>
		public void onTimer(System.Object source, System.Timers.ElapsedEventArgs e) {
			
			Timer timer = (Timer)source;
			
			UI targettedUI = null;
			
			lock(timersLock) {
				if(timers.TryGetValue(timer, out targettedUI) == true) {
					deferedProcessedUIs.Add(targettedUI);
					Scene.Framer.DeferCallForNextFrame(onTimerDefered);
				}
			}

			// Each timer fires once and is disposed; its map entry stays until SetState replaces
			// the map.
			timer.Elapsed -= timerHandler;
			timer.Stop();
			timer.Dispose();
		}

		/// <summary>
		/// The queue is swapped under the lock and processed outside it. A UI is opened while the
		/// open phase is unfinished, and closed otherwise. For example, in a close phase after a
		/// finished open, both open counts are equal, so the queued UI is closed.
		/// </summary>
		private void onTimerDefered(Notif n) {
			List<UI> processed;
			lock(timersLock) {
				processed			= deferedProcessedUIs;
				deferedProcessedUIs	= new List<UI>();
			}
			foreach(UI ui in processed) {
				if(nbToOpen > nbOpened) {
					openUI(ui);
				}
				else {
					closeUI(ui);
				}
			}
		}

		private void openUI(UI ui) {
			
			DispatchNotif(new StateNotif("onStartUiOpen", prevState, currentState, nextState, ui.Name, param));
			
			ui.Open();
		}
			
		private void closeUI(UI ui) {
			
			DispatchNotif(new StateNotif("onStartUiClose", prevState, currentState, nextState, ui.Name, param));
			
			ui.Close();
		}
		
		/// <summary>
		/// Unlike the Close in loadState, this also removes the loader from uis and from its parent
		/// and destroys it.
		/// </summary>
		private void clearLoader() {
			if(loader == null)
				return;
			
			loader.RemoveNotifListener("onEndUiClose", onLoaderClosed);
			uis.Remove(loader.Name);
			if(loader.Parent != null)
				loader.Parent.RemoveChild(loader);
			loader.Destroy();
			loader = null;
		}
		
		private void onAssetsProgress(Notif n) {
			
			if(loader == null)
				return;
			
			AsyncActionNotif notif = (AsyncActionNotif)n;
			
			loader.SetLoadingProgress(notif.Progress);
		}

		private void onAssetsLoaded(Notif n) {
			// The asset listeners are removed here, so they are active during one load only.
			Scene.AssetsManager.RemoveNotifListener("all_complete", 	onAssetsLoaded);
			Scene.AssetsManager.RemoveNotifListener("progress", 	onAssetsProgress);

			DispatchNotif(new StateNotif("onEndLoadingState", prevState, currentState, nextState, null, param));
			
			// With no loader on screen, the loader-closed step runs at once; otherwise it runs
			// when the loader reports onEndUiClose.
			if(loader == null)
				onLoaderClosed(null);
			else
				loader.Close();
		}
		
		/// <summary>
		/// Called once for each UI that finishes opening, or once with null when nothing needed
		/// opening; the null call counts nothing.
		/// </summary>
		private void onUIOpened(Notif n) {
			
			if(n != null) {
				StateNotif notif = (StateNotif) n;
				nbOpened++;
				UI ui = (UI) notif.Target;
				DispatchNotif(new StateNotif("onEndUiOpen", prevState, currentState, nextState, ui.Name, param));
			}
			
			if(nbOpened < nbToOpen)
				return;
			
			if(LockViewOnChange)
				Scene.LockView(false);
			
			isRunning				= false;
			
			// param is cleared only if no onEndStateOpen listener replaced it, for example by
			// calling SetState with a new param, which isRunning being false already allows.
			object paramBackup = param;
			DispatchNotif(new StateNotif("onEndStateOpen", prevState, currentState, nextState, null, param));
			if(param == paramBackup)
				param = null;
		}

		private void onUIClosed(Notif n) {
			if(n != null) {
				StateNotif notif = (StateNotif) n;
				UI ui = (UI) notif.Target;
				if(ui != null && ui.Parent != null)
					ui.Parent.RemoveChild(ui);
					
				listenUI(ui, false);
				
				uis.Remove(ui.Name);
				
				// Assets listed for the closed UI are removed from the AssetsManager once the UI
				// is gone.
				List<System.Collections.Hashtable> nodes = Scene.Config.GetUiAssetsNodes(ui.Name, true);
				
				List<string> cleared = new List<string>();
				
				foreach (System.Collections.Hashtable node in nodes) {
					string assetId = (string)node["-id"];
					
					Scene.AssetsManager.RemoveAsset(assetId);
					cleared.Add(assetId);
				}

				nbClosed++;
				
				if(cleared.Count > 0)
					DebugFW.LOG("Suppression des assets de l'UI '"+ui.Name+"' ("+string.Join(", ", cleared.ToArray())+")");
				
				DispatchNotif(new StateNotif("onEndUiClose", prevState, currentState, nextState, ui.Name, param));
			}

			if(nbClosed < nbToClose )
				return;

			// A full collection runs once per close phase, after every UI of that phase has closed
			// and released its assets.
			MainBen.DebugOptimStart("GC.COLLECT");
			GC.Collect();
			MainBen.DebugOptimEnd("GC.COLLECT");

			DispatchNotif(new StateNotif("onEndStateClose", prevState, currentState, nextState, null, param));
			
			// If the next state's assets were loaded before closing, its UIs open now; otherwise
			// loading starts, and opening follows from onLoaderClosed.
			if(Scene.Config.MustLoadStateBeforeClose(nextState) == true)
				openUIs(Scene.Config.GetStateUisToOpen(nextState, true));

			else
				loadState(nextState, null);
		}

		private	void onLoaderClosed(Notif n) {
			
			clearLoader();

			// The three paths meet here. Load-first states go on to close the old UIs, while
			// close-first states and the very first transition go on to open. mainLoaded becomes
			// true only after that choice.
			if(Scene.Config.MustLoadStateBeforeClose(nextState) == true && mainLoaded == true)
				closeUIs(Scene.Config.GetStateUisToClose(nextState));

			else
				openUIs(Scene.Config.GetStateUisToOpen(nextState, true));
				
			if(mainLoaded == false)
				mainLoaded = true;
		}
	
		// ---------------------------------------------------------------
		// nested classes
		// ---------------------------------------------------------------
		
		private class UiDepthComparer : IComparer<UI> {
			
			public UiDepthComparer() {
			}
			
			/// <summary>
			/// Orders UIs by the integer level in ConfData, 0 when absent, with the higher level
			/// first. With x at level 1 and y at level 5 this returns 1, so y sorts before x and
			/// gets the lower child index. A level that is not a number makes Convert.ToInt32
			/// throw.
			/// </summary>
			public int Compare(UI x, UI y) {
				string depthStrX	= null;
				string depthStrY	= null;
				
				int xDepth			= y.ConfData.TryGetValue("level", out depthStrY) ? Convert.ToInt32(depthStrY) : 0;
				int yDepth			= x.ConfData.TryGetValue("level", out depthStrX) ? Convert.ToInt32(depthStrX) : 0;
				
				if(xDepth > yDepth)
					return 1;
				if(yDepth > xDepth)
					return -1;
				
				return 0;
			}
		}
	}
}
