// Stand-in for the Unity player's main loop: 60 frames a second, typed commands applied between frames.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Player
{
	public class FrameRunner
	{
		public const int FramesPerSecond = 60;

		private readonly Commands commands;

		public FrameRunner(Commands commands)
		{
			this.commands = commands;
		}

		public int Run()
		{
			Stopwatch clock = Stopwatch.StartNew();
			double frameSeconds = 1.0 / FramesPerSecond;
			double next = 0;
			while (true)
			{
				// typed commands once the start component has started (its Start runs in the first frame)
				if (Engine.FrameCount > 0) commands.ApplyDue();
				if (commands.QuitAsked || Engine.QuitRequested) break;

				if (!commands.InBackground)
				{
					Engine.RunFrame();
					commands.FrameDone();
				}

				next += frameSeconds;
				double now = clock.Elapsed.TotalSeconds;
				if (next > now) Thread.Sleep(TimeSpan.FromSeconds(next - now));
				else next = now; // late: no catching up
			}
			Quit();
			return 0;
		}

		// What Android does when the app is left and closed.
		public static void Quit()
		{
			Engine.Broadcast("OnApplicationPause", true);
			Engine.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
	}
}
