// Stand-in for the person holding the phone, and for the phone's own events: typed commands read from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// wait MS | tap X Y | press X Y | release X Y | type TEXT | native TYPE [JSONPARAM] | background | foreground
	/// | tree | quit (X Y in screen pixels from the top left). Lines are read on a background thread and
	/// applied between frames; end of input means quit.
	/// </summary>
	public class Commands
	{
		public const int TapFrames = 3;

		private readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		private readonly Queue<Action> steps = new Queue<Action>();
		private readonly Stopwatch clock = Stopwatch.StartNew();
		private long waitUntilMs;
		private int waitFrames;

		public bool QuitAsked { get; private set; }

		/// <summary>Between background and foreground: Unity runs no frames.</summary>
		public bool InBackground { get; private set; }

		public Commands(TextReader input)
		{
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null) lines.Enqueue(line);
				lines.Enqueue("quit");
			});
			reader.IsBackground = true;
			reader.Name = "command reader";
			reader.Start();
		}

		/// <summary>Runs the commands that are due, up to the next wait.</summary>
		public void ApplyDue()
		{
			while (!QuitAsked)
			{
				if (waitFrames > 0 || clock.ElapsedMilliseconds < waitUntilMs) return;
				if (steps.Count > 0)
				{
					steps.Dequeue()();
					continue;
				}
				string line;
				if (!lines.TryDequeue(out line)) return;
				try
				{
					Execute(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + line + ": " + e.Message);
				}
			}
		}

		public void FrameDone()
		{
			if (waitFrames > 0) waitFrames--;
		}

		public void Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return;
			Console.WriteLine("> " + line);
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1);
			switch (cmd)
			{
				case "wait":
					waitUntilMs = clock.ElapsedMilliseconds + long.Parse(rest.Trim(), CultureInfo.InvariantCulture);
					break;
				case "tap":
				{
					Vector2 p = point(rest);
					Input.SimulatePress(p.x, p.y);
					steps.Enqueue(() => waitFrames = TapFrames);
					steps.Enqueue(() => Input.SimulateRelease(p.x, p.y));
					break;
				}
				case "press":
				{
					Vector2 p = point(rest);
					Input.SimulatePress(p.x, p.y);
					break;
				}
				case "release":
				{
					Vector2 p = point(rest);
					Input.SimulateRelease(p.x, p.y);
					break;
				}
				case "type":
				{
					iPhoneKeyboard kb = iPhoneKeyboard.Current;
					if (kb == null || !kb.active) Console.WriteLine("! no keyboard open");
					else kb.Type(rest);
					break;
				}
				case "native":
				{
					// what the phone sends: {"type", "param"} to NativeCall on the NativeBridge GameObject
					int psp = rest.IndexOf(' ');
					string param = psp < 0 ? "null" : rest.Substring(psp + 1).Trim();
					System.Text.Json.Nodes.JsonNode.Parse(param); // a readable error for a malformed param
					string json = "{\"type\":" + System.Text.Json.JsonSerializer.Serialize(psp < 0 ? rest : rest.Substring(0, psp))
						+ ",\"param\":" + param + "}";
					GameObject.Find("NativeBridge").SendMessage("NativeCall", json);
					break;
				}
				case "background":
					// Unity pauses the app (BasicMain tells the game it resigns and enters the background)
					Engine.Broadcast("OnApplicationPause", true);
					InBackground = true;
					break;
				case "foreground":
					// Unity resumes the app, then the phone says it is active
					InBackground = false;
					Engine.Broadcast("OnApplicationPause", false);
					GameObject.Find("NativeBridge").SendMessage("NativeCall", "{\"type\":\"onAppDidBecomeActive\",\"param\":{}}");
					break;
				case "tree":
					DisplayTree.Print(Console.Out);
					break;
				case "quit":
					QuitAsked = true;
					break;
				default:
					Console.WriteLine("! unknown command: " + cmd + " (wait MS, tap X Y, press X Y, release X Y, type TEXT, native TYPE [JSONPARAM], background, foreground, tree, quit)");
					break;
			}
		}

		// Screen pixels from the top left to Unity's mouse coordinates (y up from the bottom).
		private static Vector2 point(string args)
		{
			string[] p = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float x = float.Parse(p[0], CultureInfo.InvariantCulture);
			float y = float.Parse(p[1], CultureInfo.InvariantCulture);
			return new Vector2(x, Screen.height - y);
		}
	}
}
