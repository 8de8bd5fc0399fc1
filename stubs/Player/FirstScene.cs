// Stand-in for the game's first Unity scene: what the Unity editor scene held.
using System;
using UnityEngine;

namespace Player
{
	public static class FirstScene
	{
		public static void Setup(string dataDir, int width, int height)
		{
			Application.persistentDataPath = dataDir;
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>
		/// NativeBridge (NativeBridgeMonoBehaviour) and the main GameObject (Camera + the start component,
		/// whose CoroutinerPrefab carries a Coroutiner). False when mainClass is not a BasicMain subclass.
		/// </summary>
		public static bool Build(string mainClass)
		{
			Type mainType = typeof(com.nordevo.fw.BasicMain).Assembly.GetType(mainClass);
			if (mainType == null || !typeof(com.nordevo.fw.BasicMain).IsAssignableFrom(mainType)) return false;

			GameObject bridge = new GameObject("NativeBridge");
			bridge.AddComponent<NativeBridgeMonoBehaviour>();

			GameObject prefab = new GameObject("Coroutiner");
			prefab.AddComponent<Coroutiner>();

			GameObject main = new GameObject("Main Camera");
			main.AddComponent<Camera>();
			com.nordevo.fw.BasicMain start = (com.nordevo.fw.BasicMain)main.AddComponent(mainType);
			start.CoroutinerPrefab = prefab;
			return true;
		}
	}
}
