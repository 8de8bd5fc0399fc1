using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using com.nordevo.project.phonefight;
using com.nordevo.project.phonefight.notif;

namespace Game.Tests
{
	/// <summary>
	/// One game per test process (the engine is process-wide), started as the Player starts it:
	/// the game-server and device stand-ins, the first scene with the real Main, then frames.
	/// </summary>
	public partial class StartedGame
	{
		public readonly string DataPath;
		public readonly Stubs.GameServer Server;
		public readonly Stubs.AndroidDevice Device;
		private readonly StringWriter errors = new StringWriter();

		public StartedGame()
		{
			DataPath = Path.Combine(Path.GetTempPath(), "gametests_" + Guid.NewGuid().ToString("N"));
			Server = new Stubs.GameServer(0);
			Server.Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.BaseUrl);
			Console.SetError(errors);

			Player.FirstScene.Setup(DataPath, 640, 960);
			Device = new GameObject("Device").AddComponent<Stubs.AndroidDevice>();
			Player.FirstScene.Build("Main");
			Assert.True(RunUntil(() => Scene != null && Scene.LaunchManager != null && Scene.StatesManager.CurrentState != null
				&& !Scene.StatesManager.IsRunning, 30), "the first state did not open:\n" + Exceptions);
		}

		public MainScene Scene { get { return MainScene.Scene; } }

		/// <summary>Exceptions the engine reported so far.</summary>
		public string Exceptions
		{
			get
			{
				string all = errors.ToString();
				int i = all.IndexOf("EXCEPTION:", StringComparison.Ordinal);
				return i < 0 ? "" : all.Substring(i);
			}
		}

		public void ClearLog() { errors.GetStringBuilder().Clear(); }

		/// <summary>Frames at the Player's rate until cond holds, at most the given seconds.</summary>
		public bool RunUntil(Func<bool> cond, double seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!cond())
			{
				if (DateTime.UtcNow > end) return false;
				Engine.RunFrame();
				Thread.Sleep(16);
			}
			return true;
		}

		public void RunFor(double seconds) { RunUntil(() => false, seconds); }

		/// <summary>Opens a state the way the UIs do, and waits until the states manager is done.</summary>
		public bool SetState(string state, object param = null)
		{
			RunUntil(() => !Scene.StatesManager.IsRunning, 10);
			Scene.DispatchNotif(new SetStateNotif(SetStateNotif.NTF_CMD_SET_STATE, state, param));
			return RunUntil(() => !Scene.StatesManager.IsRunning && Scene.StatesManager.CurrentState == state, 15);
		}

		/// <summary>A finger press and release at x y, screen pixels from the top left.</summary>
		public void Tap(float x, float y)
		{
			Input.SimulatePress(x, Screen.height - y);
			RunFor(0.05);
			Input.SimulateRelease(x, Screen.height - y);
			RunFor(0.1);
		}
	}

	public partial class StartedGame
	{
		/// <summary>A display object and all below it, depth first.</summary>
		public static IEnumerable<com.nordevo.fw.unity.view.display.DisplayObject> All(com.nordevo.fw.unity.view.display.DisplayObject root)
		{
			yield return root;
			com.nordevo.fw.unity.view.display.Container c = root as com.nordevo.fw.unity.view.display.Container;
			if (c == null) yield break;
			for (int i = 0; i < c.NumChildren; i++)
				foreach (com.nordevo.fw.unity.view.display.DisplayObject d in All(c.GetChildAt(i))) yield return d;
		}

		/// <summary>The tutorial's step-by-step missions ended as achieved, as other jobs' tests start.</summary>
		public void EndTutorialMissions()
		{
			var missions = Scene.MissionsManager;
			for (int i = 0; i < 10 && missions.IsRunningSbsMission; i++)
			{
				var m = missions.RunningSbsMission;
				Scene.MobiManager.MobiState.AddAchievedSbsMission(m.Id);
				m.Destroy();
			}
		}

		/// <summary>Runs the action and returns the native calls the game sent to the phone meanwhile.</summary>
		public static List<string> CallsToPhone(Action action)
		{
			List<string> calls = new List<string>();
			Action<string> phone = JNI.Receiver;
			JNI.Receiver = c => { calls.Add(c); phone(c); };
			try
			{
				action();
			}
			finally
			{
				JNI.Receiver = phone;
			}
			return calls;
		}

		/// <summary>Taps the middle of a display object.</summary>
		public void TapOn(com.nordevo.fw.unity.view.display.DisplayObject d)
		{
			float x = d.GetRealScaledX(Scene) + d.Width / 2;
			float y = d.GetRealScaledY(Scene) + d.Height / 2;
			Tap(x, Screen.height - y);
		}
	}

	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<StartedGame>
	{
	}
}
