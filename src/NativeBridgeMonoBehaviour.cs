/*
 * Receives JSON messages from native code and turns each into a JsonNotif for a scene.
 * NativeInstantCall forwards to the instance registered in Start, and NativeCall parses the
 * message. When the target scene has a NativeBridge, the notification goes to the bridge and then
 * to the scene. Otherwise it is queued: the two controller types wait for
 * ProcessDeferedForController, and the rest wait on an enter-frame listener that flushes once
 * every queued scene has a bridge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.utils;

public class NativeBridgeMonoBehaviour : MonoBehaviour
{
    /* ---- Static ---- */
    public static void NativeInstantCall(string json)
    {
        DebugMM.BEN.Log("[NativeBridgeMonoBehaviour.NativeInstantCall] - " + json);
        // Until Start has run there is no instance, so messages that arrive earlier are logged and
        // dropped.
        if (_instance != null)
        {
            _instance.NativeCall(json);
        }
    }

	/* ---- Private Static Fields ---- */
	private static NativeBridgeMonoBehaviour _instance;

	/*---- Private Fields ---- */
	Dictionary<JsonNotif, Scene> defered = null;
	Dictionary<JsonNotif, Scene> deferedForController = null;
	Scene aScene = null;

	/// <summary>
	/// These message types are held back while their scene has no bridge, and stay held until
	/// ProcessDeferedForController runs.
	/// </summary>
	private List<string> forControllerTypes = new List<string > { "setCountryCode", "setUniqueDeviceId" };

	private bool deferedForControllerProcessed = false;

	/* -- Unity Methodes -- */
	void Start()
	{
		_instance = this;
	}

	public void ProcessDeferedForController()
	{
		// Runs at most once. After the flag is set, NativeCall sends these types down the ordinary
		// path.
		if(deferedForControllerProcessed) return;
		deferedForControllerProcessed = true;

		if(deferedForController == null) return;
		
		foreach (var item in deferedForController)
		{
			// Held items are dispatched to the scene only, not to its NativeBridge as NativeCall
			// does.
			item.Value.DispatchNotif(item.Key);
		}

		deferedForController = null;
	}
	
	public void NativeCall(string json)
	{
        DebugMM.BEN.LogError(DateUtils.DateToString(System.DateTime.UtcNow) + " NativeCall -> " + json);

        System.Collections.Hashtable ht = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(json);
		
		if(ht["type"] == null)
		{
			DebugFW.ERROR("[NativeCall] Le type de notification a propager n'est pas defini.");
			return;
		}
		
		string nType = (string)ht["type"];
		// A message with no scene goes to Scene.DefaultSceneID.
		string nSceneId = ht["scene"] == null ? Scene.DefaultSceneID : (string)ht["scene"];

		Scene scene	= Scene.GetScene(nSceneId);
		
		System.Collections.Hashtable nParams = null;
		if(ht["param"] != null)
		{
            nParams		= (System.Collections.Hashtable)ht["param"];
		}
		
		// The parsed params are encoded back to JSON text and stored in the notification.
		JsonNotif n = new JsonNotif(nType, false, StringToObjectFactory.DefaultJsonParser.EncodeHashtable(nParams));
		if(scene.NativeBridge==null)
		{
			if(forControllerTypes.Contains(nType) && !deferedForControllerProcessed)
            {
				if(deferedForController == null)
				{
					deferedForController = new Dictionary<JsonNotif, Scene>();
				}

				deferedForController.Add(n, scene);
			}
			else
			{
				// The first deferred call chooses aScene, whose frames are used to wait until
				// every queued scene has a bridge.
				if(defered == null)
				{
					defered = new Dictionary<JsonNotif, Scene>();
					aScene = scene;
					scene.Framer.AddEnterFrameListener(_onEnterFrame);
				}
				defered.Add(n, scene);
			}

			return;
		}

		// The bridge gets the notification first and the scene second, the same order used when
		// the queue is flushed.
		scene.NativeBridge.DispatchNotif(n);
		scene.DispatchNotif(n);
	}
	
	void _onEnterFrame(Notif n)
	{
		// Keeps polling each frame until the bridges exist.
		if(aScene.NativeBridge==null) return;
		foreach (var item in defered)
		{
			if(item.Value.NativeBridge==null) return;
		}
		
		// The listener is removed before dispatching so the flush happens once. Because defered is
		// reset to null below, the next deferred call starts a new queue and a new listener.
		aScene.Framer.RemoveEnterFrameListener(_onEnterFrame);
		
		// Every queued scene now has a NativeBridge.
		foreach (var item in defered)
		{
			item.Value.NativeBridge.DispatchNotif(item.Key);
			item.Value.DispatchNotif(item.Key);
		}
		
		aScene = null;
		defered = null;
	}
}
