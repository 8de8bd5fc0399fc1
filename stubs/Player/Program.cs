// Stand-in for the Unity player: builds the first scene, then runs frames and typed commands.
using System;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string mainClass = "Main";
			string dataDir = "playerdata";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
				else if (args[i].StartsWith("--")) { Console.Error.WriteLine("usage: Player [MainClass] [--data DIR]"); return 2; }
				else mainClass = args[i];
			}

			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			FirstScene.Setup(dataDir, 640, 960);

			// the game-server stand-in on a free loopback port; the config's server URLs point at it
			Stubs.GameServer server = new Stubs.GameServer(0);
			server.Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
			new UnityEngine.GameObject("Device").AddComponent<Stubs.AndroidDevice>();

			if (!FirstScene.Build(mainClass))
			{
				Console.Error.WriteLine("not a BasicMain subclass: " + mainClass);
				return 2;
			}
			return new FrameRunner(new Commands(Console.In)).Run();
		}
	}
}
