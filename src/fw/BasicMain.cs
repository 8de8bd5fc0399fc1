/*
 * Unity component that owns the application's Scene: Start builds it through the overridable
 * createScene, each Update forwards the frame to it, and quit and pause callbacks become
 * notifications dispatched on it according to the configured environment. Subclasses override
 * createScene to set globals and return their own scene type. InstanciateCoroutiner clones
 * CoroutinerPrefab and returns its Coroutiner component.
 */
using UnityEngine;

using System.Collections.Generic;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;


namespace com.nordevo.fw
{
	public class BasicMain : MonoBehaviour 
	{
		/// <summary>
		/// Null until Start runs; Update and both application callbacks test it before use.
		/// </summary>
		protected Scene scene;
		
		protected int coroutinerIdHelper = 0;
		protected Dictionary<string, Coroutiner> dCoroutinersByCoroutineId = new Dictionary<string, Coroutiner>();
		
		public GameObject CoroutinerPrefab;
		
		private void Start(  ) 
		{
			scene = createScene();
		}


		private void Update(  )
		{
			// If createScene gave null, fall back to Scene.DefaultScene and keep it; the error is
			// logged on each frame where the field is still null, and that frame is skipped.
			if (scene == null) {
				DebugFW.ERROR("ARRRRRRRRGGGGHHHHHH !!!!! BasicMain.scene = null !!!!");
                scene = Scene.DefaultScene;
            }
            if (scene == null) return;
			scene.Update(  );
		}

		private void OnApplicationQuit(  )
		{
			if (scene == null) return;
			
			string env = scene.Config.Env;
			// Only dev and android get a notification on quit: dev is told the app resigns active,
			// android that it terminates; other environments get none.
			if (env == "dev") scene.DispatchNotif(new Notif("onAppWillResignActive"));
			else if (env == "android") scene.DispatchNotif(new Notif("onAppWillTerminate"));
		}
		
		private void OnApplicationPause(bool pause) {
			// Only pausing (pause true) on android dispatches, sending resign-active before
			// did-enter-background; resuming dispatches nothing.
			if (pause == false) return;
			if (scene == null) return;

			string env = scene.Config.Env;
			if (env != "android") return;
			scene.DispatchNotif(new Notif("onAppWillResignActive"));
			scene.DispatchNotif(new Notif("onAppDidEnterBackground"));
		}
		///<summary>
		///Constructeur de la scène principale
		///</summary>
		protected virtual Scene createScene(  )
		{
			return new Scene(this);
		}
		

		public virtual Coroutiner InstanciateCoroutiner(  )
		{
			// Requires CoroutinerPrefab to be assigned; if the clone has no Coroutiner component,
			// null is returned.
			GameObject t_gameObject = Instantiate(CoroutinerPrefab) as GameObject;
			Coroutiner t_coroutiner = (Coroutiner) t_gameObject.GetComponent(typeof(Coroutiner));
			return t_coroutiner;
		}
	}
}
