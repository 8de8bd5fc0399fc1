// Stand-in for Unity's platform classes: Time, Screen, Application, Debug, LogType, RuntimePlatform, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get { return Engine.FrameCount; } }
	}

	public static class Screen
	{
		// Set by the Player.
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static LogCallback logCallback;
		private static string dataPath = Path.GetFullPath("playerdata");

		/// <summary>
		/// Always reports Android in this stub, unlike Unity, which returns the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		// Set by the Player (its --data folder).
		public static string persistentDataPath
		{
			get { return dataPath; }
			set { dataPath = Path.GetFullPath(value); }
		}

		public static bool isPlaying { get { return true; } }

		/// <summary>
		/// Only raises a flag here; Unity's Quit ends the player, and it has no effect in the
		/// editor.
		/// </summary>
		public static void Quit()
		{
			Engine.QuitRequested = true;
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallback = handler;
		}

		internal static void callLogCallback(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = logCallback;
			if (cb == null) return;
			try { cb(condition, stackTrace, type); }
			catch (Exception e) { Console.Error.WriteLine("[log callback failed] " + e); }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { logMessage(str(message), "", LogType.Log); }
		public static void LogWarning(object message) { logMessage(str(message), "", LogType.Warning); }
		public static void LogError(object message) { logMessage(str(message), Environment.StackTrace, LogType.Error); }
		public static void LogException(Exception exception) { Engine.ReportException(exception); }

		private static string str(object message) { return message == null ? "Null" : message.ToString(); }

		internal static void logMessage(string message, string stackTrace, LogType type)
		{
			switch (type)
			{
				case LogType.Log: Console.WriteLine(message); break;
				case LogType.Warning: Console.WriteLine("WARNING: " + message); break;
				case LogType.Exception: Console.Error.WriteLine("EXCEPTION: " + message + Environment.NewLine + stackTrace); break;
				default: Console.Error.WriteLine("ERROR: " + message); break;
			}
			// Unity hands errors and exceptions to the callback; plain logs too.
			Application.callLogCallback(message, stackTrace, type);
		}
	}

	public static class SystemInfo
	{
		private static string uniqueId;

		// Stable per data folder, like a device id that survives restarts.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (uniqueId != null) return uniqueId;
				string file = Path.Combine(Application.persistentDataPath, "device_id.txt");
				if (File.Exists(file)) uniqueId = File.ReadAllText(file).Trim();
				if (string.IsNullOrEmpty(uniqueId))
				{
					uniqueId = Guid.NewGuid().ToString("N");
					Directory.CreateDirectory(Application.persistentDataPath);
					File.WriteAllText(file, uniqueId);
				}
				return uniqueId;
			}
		}

		/// <summary>
		/// These values are fixed in this stub, whereas Unity reads them from the device it runs
		/// on.
		/// </summary>
		public static string deviceName { get { return "<unknown>"; } }
		public static string deviceModel { get { return "Generic Android Phone"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
		public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int graphicsPixelFillrate { get { return 1000; } }
		public static int graphicsMemorySize { get { return 256; } }
		public static int systemMemorySize { get { return 1024; } }
	}
}
