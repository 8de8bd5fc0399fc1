/*
 * Root container of the display tree and a static registry of scenes by ID. Each scene holds its
 * own registry of models keyed by actor ID, and the service properties are lookups into it under
 * fixed IDs that return null until the matching model exists. Construction runs init, which
 * registers the scene, sets up an orthographic camera sized to the screen, creates the
 * EnterFrameManager and defers buildConfig to a later frame. buildConfig creates the coroutine
 * factory, AssetsManager and Config; when Config completes, the controller, native bridge and
 * remaining models are created and the scene dispatches COMPLETE. Update re-sorts Z when the
 * shared dirty stamp has moved, then updates input and the Framer.
 */
using System;
using System.IO;
using System.Collections.Generic;
using com.nordevo.fw.unity.controller;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.model.dto;
using com.nordevo.fw.unity.view.display.data.spritesheet;
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using UnityEngine;
using com.nordevo.fw.unity.core;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.view.display.shaders;
using com.nordevo.fw.unity.view.control;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.view.display {
	
	//-------------------------------
	// Scene
	//

	/// <summary>
	/// Elle représente la raçine de l'arbre d'affichage.
	/// Chaque Scene est inscrite sous son sceneID.
	/// </summary>
	public class Scene : Container {
		//-------------------------------
		// scenes
		//

		public static string DefaultSceneID = "MainScene";

		/// <summary>
		/// Static and shared by all scenes; init keeps the first scene for an ID and refuses later
		/// ones.
		/// </summary>
		private static Dictionary<string, Scene> dScenes = new Dictionary<string, Scene>();

		/// <summary>
		/// Returns null for an unknown ID.
		/// </summary>
		public static Scene GetScene(string sceneID) {
			Scene scn = null;
			dScenes.TryGetValue(sceneID, out scn);
			return scn;
		}

		/// <summary>
		/// Looked up on every access; null until a scene registers under DefaultSceneID, yet code
		/// such as the MaskedShape constructor reads it directly.
		/// </summary>
		public static Scene DefaultScene {
			get {
				return GetScene(DefaultSceneID);
			}
		}
		
		//--------------------------------
		// var
		//
		private InteractiveManager interactiveManager = InteractiveManager.Instance;
		private static bool dirty					= false;
		/// <summary>
		/// Static counter bumped each time Dirty is set to true. Each scene compares it with its
		/// own sortedStamp, so one change triggers a re-sort in every scene on its next Update.
		/// </summary>
		private static int dirtyStamp				= 0;
		private int sortedStamp						= 0;
		
		private	bool	    debugResetConfOnLaunch;
		
		private bool												isDistorted;
		private bool												distortionChecked;
		
		private string sceneID;

		private Dictionary<string, AbstractModel> dModels = new Dictionary<string, AbstractModel>();

		protected FrontController			frontController;

		//-------------------------------
		// constructor
		//
		
		/// <summary>
		/// Il faut faire attention à ce qui se passe avant l'appel de
		/// MainMonoBehavior.Start().
		/// </summary>
		public Scene(BasicMain mainMonoBehavior) {
			init(mainMonoBehavior, 60, Scene.DefaultSceneID);
		}

		public Scene(BasicMain mainMonoBehavior, string sceneID) {
			init(mainMonoBehavior, 60, sceneID);
		}

		public Scene(BasicMain mainMonoBehavior, int frameRate) {
			init(mainMonoBehavior, frameRate, Scene.DefaultSceneID);
		}
		
		public Scene(BasicMain mainMonoBehavior, int frameRate, string sceneID) {
			init(mainMonoBehavior, frameRate, sceneID);
		}
		
		//-------------------------------
		// public API
		//
		
		public bool DebugResetConfOnLaunch {
			get { return debugResetConfOnLaunch; }
			set { 
				// Once the Config model exists, which is from buildConfig on, the value can no
				// longer change.
				if(Config != null) {
					DebugFW.ERROR("Il est trop tard pour setter DebugResetConfOnLaunch.");
					return;
				}
				debugResetConfOnLaunch = value;
			}
		}
		
		public bool IsDistorted {
			get {
				if(distortionChecked) {
					return isDistorted;
				}
				// Exact double comparison: any width/height ratio other than 0.6666666666666666
				// counts as distorted. The result is cached on first read, so later resolution
				// changes are not seen.
				isDistorted = !((Convert.ToDouble(Screen.width)/Convert.ToDouble(Screen.height))==0.6666666666666666);
				distortionChecked = true;
				return isDistorted;
			}
		}
		
		//-------------------------------
		// internal API
		//

		public BasicMain MainMonoBehavior { get { return mainMonoBehavior; } }

		public string SceneID { get { return sceneID; } }

		public FrontController Controller { get { return frontController; } }

		/// <summary>
		/// Only AbstractModel actors are stored; a second actor with an ID already present is
		/// refused with false, and the first one stays registered.
		/// </summary>
		public bool RegisterActor(Actor actor) {
			if(actor is AbstractModel) {
				if(dModels.ContainsKey(actor.ActorID) == true) {
					return false;
				}
				dModels.Add(actor.ActorID, (actor as AbstractModel));
				return true;
			}
			return false;
		}

		public bool UnregisterActor(Actor actor) {
			if(actor is AbstractModel) {
				if(dModels.ContainsKey(actor.ActorID) == false) {
					return false;
				}
				dModels.Remove(actor.ActorID);
				return true;
			}
			return false;
		}

		public AbstractModel GetModel(string actorID) {
			AbstractModel model = null;
			dModels.TryGetValue(actorID, out model);
			return model;
		}

		public Actor GetActor(string actorID) {
			Actor actor = GetModel(actorID);
			if(actor is Actor) {
				return actor;
			}
			return null;
		}

		/// <summary>
		/// Like the getters below, returns null when no model is registered under the ID or when
		/// that model is of another type, because of the as cast.
		/// </summary>
		public MilEnc Enc {
			get {
				return GetModel("MilEnc") as MilEnc;
			}
		}

		public PPHelper PPHelper {
			get {
				return GetModel("PPHelper") as PPHelper;
			}
		}

		public EnterFrameManager Framer {
			get {
				return GetModel(EnterFrameManager.EnterFrameManagerActorID) as EnterFrameManager;
			}
		}

		/// <summary>
		/// Cast of the input manager created in init; null before init has run.
		/// </summary>
		public MouseManager MouseManager {
			get {
				return inputManager as MouseManager;
			}
		}

		public ServerReachabilityChecker ServerChecker {
			get {
				return GetModel("ServerChecker") as ServerReachabilityChecker;
			}
		}

		public ServerCallsManager ServerCaller {
			get {
				return GetModel(ServerCallsManager.ServerCallsManagerActorID)  as ServerCallsManager;
			}
		}

		public SoundManager SoundManager {
			get {
				return GetModel("SoundManager") as SoundManager;
			}
		}

		public AssetsManager AssetsManager {
			get {
				return GetModel("AssetsManager") as AssetsManager;
			}
		}

		public Config Config {
			get {
				return GetModel("Config") as Config;
			}
		}

		public StatesManager StatesManager {
			get {
				return GetModel("StatesManager") as StatesManager;
			}
		}

		public NativeBridge NativeBridge {
			get {
				return GetModel("NativeBridge") as NativeBridge;
			}
		}

		public KeyboardManager KeyboardManager {
			get {
				return GetModel("KeyboardManager") as KeyboardManager;
			}
		}
		
		public AnalyticsManager AnalyticsManager {
			get {
				return GetModel("AnalyticsManager") as AnalyticsManager;
			}
		}

		public CoroutinerFactory CoroutinerFactory {
			get {
				return GetModel("CoroutineFactory") as CoroutinerFactory;
			}
		}
		
		private Container	uisContainer;

		/// <summary>
		/// Container des DisplayObject à partir de l'ordreAffichageSprite 0.
		/// </summary>
		public Container UisContainer {
			// Taken from the pool and added as a child on first access.
			get {
				if(uisContainer == null) {
					uisContainer = Pools.Container.Create();
					AddChild(uisContainer);
				}
				return uisContainer;
			}
		}

		/// <summary>
		/// Permet de lock l'input
		/// </summary>
		private	int	lockViewCount		= 0;
		
		/// <summary>
		/// Lock requests are counted, so lock, lock, unlock still leaves input locked. Extra
		/// unlocks are clamped at 0 and cannot cancel a later lock in advance.
		/// </summary>
		public	void LockView(bool isLocked) {
			if(isLocked) {
				lockViewCount++;
			} else {
				lockViewCount--;
			}
			if(lockViewCount<0) {
				lockViewCount = 0;
			}

			if (lockViewCount > 0) {
				MouseManager.Lock(true);
			} else {
				MouseManager.Lock(false);
			}
		}
		
		public	bool IsLocked {
			get { return lockViewCount>0; }
		}

		private BasicMain mainMonoBehavior;
		private GameObject gameObject;
		private IInputManager inputManager;
		protected IStringRuntimeEvaluator stringRuntimeEvaluator;
		private Camera camera;
		
		private int initialFrameRate;
		
		//-------------------------------
		// Cam init
		//
		
		private void initCamera() {
			camera = gameObject.camera;
			
			camera.orthographic = true;
			camera.backgroundColor = Color.black;
			camera.near = -100000;
			camera.far = 10;
			// Half the screen height, so one world unit maps to one screen pixel.
			camera.orthographicSize = height * 0.5f;
			
			// Centering on half the screen size, truncated to whole numbers, makes the visible
			// area run from 0 to width and from 0 to height.
			Vector3 pos = new Vector3(
				(float)(int)(width*0.5f),
				(float)(int)(height*0.5f),
				-1
				);

			DebugUtils.Channel("artefactCam").LogError("graphicsDeviceVersion : " + SystemInfo.graphicsDeviceVersion);
			DebugUtils.Channel("artefactCam").LogError("graphicsShaderLevel : " + SystemInfo.graphicsShaderLevel);
			DebugUtils.Channel("artefactCam").LogError("graphicsPixelFillrate : " + SystemInfo.graphicsPixelFillrate);
			DebugUtils.Channel("artefactCam").LogError("needCameraPixelCorrection : " + needCameraPixelCorrection);

			// Half-pixel shift applied only for Direct3D devices: a 1024-wide screen gives x
			// 512.5.
			if(needCameraPixelCorrection) {
				pos.x += 0.5f;
				pos.y += -0.5f;
			}
			
			gameObject.transform.position = pos;
			
		}
		
		/// <summary>
		/// A version string containing OpenGL is checked first, so it returns false even if
		/// Direct3D also appears; a null or any other string also gives false.
		/// </summary>
		private bool needCameraPixelCorrection {
			get {
				string deviceVersion = SystemInfo.graphicsDeviceVersion;
				if(deviceVersion == null) {
					return false;
				}
				if(deviceVersion.Contains("OpenGL")) {
					DebugUtils.Channel("artefactCam").LogError("needCameraPixelCorrection OpenGL");
					return false;
				}
				
				if(deviceVersion.Contains("Direct3D")) {
					DebugUtils.Channel("artefactCam").LogError("needCameraPixelCorrection Direct3D");
					return true;
				}
				
				return false;
			}
		}
		
		public GameObject _______go {
			get {
				return gameObject;
			}
		}
		
		public Camera _______cam {
			get {
				return camera;
			}
		}

		/// <summary>
		/// Forwarded to the Framer, which exists only after init.
		/// </summary>
		public int FrameRate {
			get {
				return Framer.FrameRate;
			}
			set {
				Framer.FrameRate = value;
			}
		}

		public Color BackgroundColor {
			get {
				return camera.backgroundColor;
			}
			set {
				camera.backgroundColor = value;
			}
		}
		
		//-------------------------------
		// Z SORTING
		//
		
		internal static bool Dirty {
			get { return dirty; }
			// Setting false leaves the stamp unchanged, so it never cancels a pending sort.
			set {
				dirty = value;
				if (dirty) {
					dirtyStamp++;
					InteractiveManager.Instance.Dirty = dirty;
				}
			}
		}
		
		/// <summary>
		/// Met a jour la Scene.
		/// Fait le Z sorting dans l'arbre d'affichage (si necessaire).
		/// </summary>
		public void Update() {
			// Sorts once per stamp change, then clears the static flag and marks the interactive
			// manager dirty.
			if(sortedStamp != dirtyStamp) {
				sortZ(this, 0f);
				sortedStamp = dirtyStamp;
				dirty = false;
				interactiveManager.Dirty = true;
			}
			inputManager.Update();
			Framer.Update();
		}
		
		/// <summary>
		/// Depth-first walk that gives leaves decreasing Z from currentZ, one unit each; containers
		/// take no Z themselves. Leaves A and B followed by a container holding D and E get 0, -1,
		/// -2 and -3, and -4 is returned. A forced leaf gets ForcedZValue. A forced container
		/// numbers its subtree from ForcedZValue and its result is dropped, so later siblings
		/// continue from the unforced count.
		/// </summary>
		private float sortZ(Container container, float currentZ) {
			DisplayObject child;
			int childZ;
			
			childZ = container.NumChildren;
			int i;
			
			for(i=0;i<childZ;i++) {
				child = container.GetChildAt(i);
				if(child.ForcedZSorting == false) {
					if(child is Container) {
						currentZ = sortZ((Container)child, currentZ);
					} else {
						child.Z = currentZ;
						currentZ--;
					}
				} else {
					if(child is Container) {
						sortZ((Container)child, child.ForcedZValue);
					} else {
						child.Z = child.ForcedZValue;
					}
				}
			}
			
			return currentZ;
		}

		protected virtual void init(BasicMain mainMonoBehavior, int frameRate, string sceneID) {

			// A duplicate ID logs an error and returns before anything else, leaving this instance
			// unregistered and without camera, Framer or input manager.
			if(dScenes.ContainsKey(sceneID)) {
				DebugFW.ERROR("Une instance Scene est deja inscrite avec le sceneID " + sceneID);
				return;
			}
			dScenes.Add(sceneID, this);
			this.sceneID = sceneID;
			interactiveManager.Scene = this;

			this.mainMonoBehavior = mainMonoBehavior;
			gameObject = mainMonoBehavior.gameObject;
			initialFrameRate = frameRate;

			Shaders.Init();
			
			IsOnScene = true;
			
			// The screen size must be set before initCamera, which sizes and places the camera
			// from it.
			width = Screen.width;
			height = Screen.height;
			
			Name = "Scene";
			
			//Colorier la scene
			RenderSettings.ambientLight = Color.white;
			
			initCamera();
			
			// The instance is not kept; the next line reaches it through Framer, a lookup in
			// dModels by its actor ID.
			new EnterFrameManager(sceneID, initialFrameRate);
			// buildConfig runs on a later frame, after the constructor has returned.
			Framer.DeferCallForNextFrame(buildConfig);
			
			inputManager = new MouseManager(this);
			Tween.Init();
		}

		protected virtual void buildConfig(Notif n) {
			new CoroutinerFactory(sceneID, mainMonoBehavior);
			new AssetsManager(sceneID);

			new Config(sceneID);
			// Listening before Build means a completion raised during Build is still caught.
			Config.AddNotifListener(Notif.COMPLETE, onConfigComplete);
			Config.Build();
		}

		protected virtual void onConfigComplete(Notif n) {
			// One-shot handler that removes itself. The controller is created before the native
			// bridge's deferred calls are processed, and the models are created before COMPLETE is
			// dispatched.
			Config.RemoveNotifListener(Notif.COMPLETE, onConfigComplete);
			initController();
			// Requires a GameObject named NativeBridge carrying a NativeBridgeMonoBehaviour;
			// otherwise this line throws.
			GameObject.Find("NativeBridge").GetComponent<NativeBridgeMonoBehaviour>().ProcessDeferedForController();
			initModels();
			DispatchNotif(new Notif(Notif.COMPLETE, true));
		}

		protected virtual void initModels() {
			// MilEnc gets its helper from getEncKHelper, which subclasses can override.
			new MilEnc(sceneID, getEncKHelper());
			new PPHelper(sceneID);
			initServerChecker();
			initServerCallsManager();
			new SoundManager(sceneID);
			new StatesManager(sceneID);
			new NativeBridge(sceneID);
			new KeyboardManager(sceneID);
			new AnalyticsManager(sceneID);
		}

		/// <summary>
		/// Gère l'instanciation du ServerReachabilityChecker. 
		/// </summary>
		protected virtual void initServerChecker() {
			
			string pingUri = getPingUri();
			
			// The base getPingUri returns null, so without an override no checker is created and
			// ServerChecker stays null.
			if(pingUri == null) {
				DebugFW.WARN("[Scene.initServerChecker()] Attention, pas d'uri a checker (cf getServerCallsUri()) -> pas d'instanciation de ServerReachabilityChecker");
				return;
			}
			
			new ServerReachabilityChecker(sceneID, pingUri);
		}

		/// <summary>
		/// Gère l'instanciation du ServerCallsManager. 
		/// A ce moment là, toutes les configurations nécessaires à celle de ServerCallsManager sont buildées.
		/// </summary>
		protected virtual void initServerCallsManager() {
			
			string serverCallsUri			= getServerCallsUri();
			
			if(serverCallsUri == null) {
				DebugFW.WARN("[Scene.initServerCallsManager()] Attention, pas d'uri pour les calls (cf getServerCallsUri()) -> pas d'instanciation de ServerCallsManager");
				return;
			}

			BasicRemoteActionInformationsProvider actionInformationsProvider = getRemoteActionsInfoProvider();
			// Both a URI and a provider are needed, and the base versions of both return null.
			if(actionInformationsProvider == null) {
				DebugFW.WARN("[Scene.initServerCallsManager()] Attention, pas de fournisseur de noms de BasicRemoteActionInformationsProvider pour les calls (cf getRemoteActionsInfoProvider()) -> pas d'instanciation de ServerCallsManager");
				return;
			}
			
			
			new ServerCallsManager(sceneID, serverCallsUri, actionInformationsProvider);

		}

		//-------------------------------
		// String Eval
		//
		public IStringRuntimeEvaluator StringRuntimeEvaluator {
			get {
				return stringRuntimeEvaluator;
			}
		}

		protected virtual EncKHelper getEncKHelper() {
			return new EncKHelper();
		}

		public virtual string getServerCallsUri() {
			return null;
		}

		public virtual string getPingUri() {
			return null;
		}

		protected virtual BasicRemoteActionInformationsProvider getRemoteActionsInfoProvider() {
			return null;
		}

		protected virtual void initController() {
			frontController = new FrontController(this);
			//commands
			frontController.AddCommandClass("fillInputField", "com.nordevo.fw.unity.controller.command.impl.input.CmdFillInputField");
			frontController.AddCommandClass("sendAnalytics", "com.nordevo.fw.unity.controller.command.impl.stats.CmdSendAnalytics");
			frontController.AddCommandClass("setCountryCode", "com.nordevo.fw.unity.controller.command.impl.system.CmdSetCountryCode");
			frontController.AddCommandClass("setUniqueDeviceId", "com.nordevo.fw.unity.controller.command.impl.system.CmdSetUniqueDeviceId");
		}

		/// <summary>
		/// Returns null by default; subclasses can return JSON notifications for a type.
		/// </summary>
		virtual public List<JsonNotif> GetFakeNativeBridgeJsonNotifForType(String type) {
			return null;
		}
	}
}
