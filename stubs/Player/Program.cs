// Stand-in for the Unity player: builds the first scene, then runs frames and typed commands.
using System;

namespace Player
{
	/// <summary>
	/// Reads the options (an unknown "--" option prints usage and exits with 2), fixes the
	/// invariant culture, sets up a 640x960 screen, starts the loopback game server unless
	/// GAME_SERVER_URL is set, builds the scene, then runs frames until quit.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string mainClass = "Main";
			string dataDir = "playerdata";
			string dbUpdates = null;
			string assetPack = null;
			double? storeVersion = null;
			bool forceUpdate = false;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
				else if (args[i] == "--store-version" && i + 1 < args.Length) storeVersion = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
				else if (args[i] == "--force-update") forceUpdate = true;
				else if (args[i] == "--db-updates" && i + 1 < args.Length) dbUpdates = args[++i];
				else if (args[i] == "--asset-pack" && i + 1 < args.Length) assetPack = args[++i];
				else if (args[i].StartsWith("--"))
				{
					Console.Error.WriteLine("usage: Player [MainClass] [--data DIR] [--store-version V] [--force-update] [--db-updates DIR] [--asset-pack DIR]");
					return 2;
				}
				else mainClass = args[i];
			}

			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			FirstScene.Setup(dataDir, 640, 960);

			// the game-server stand-in on a free loopback port, the config's server URLs pointed at it,
			// unless GAME_SERVER_URL names another server
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
			{
				Stubs.GameServer server = new Stubs.GameServer(0);
				server.StoreVersion = storeVersion;
				server.ForceAppUpdate = forceUpdate;
				server.DbUpdatesDir = dbUpdates;
				server.AssetPackDir = assetPack;
				server.FriendsFile = System.IO.Path.Combine(dataDir, "server_friends.json");
				server.Start();
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
			}
			else if (storeVersion != null || forceUpdate || dbUpdates != null || assetPack != null)
			{
				Console.Error.WriteLine("GAME_SERVER_URL is set: no server stand-in, its options are left unused");
			}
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
