using System.Collections.Generic;
using Xunit;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;

namespace Game.Tests
{
	/// <summary>The server account and sync, the server's reachability and the forced update check, against the game-server stand-in.</summary>
	[Collection("Game")]
	public class ServerTests
	{
		private readonly StartedGame game;

		public ServerTests(StartedGame game)
		{
			this.game = game;
			game.ClearLog();
		}

		private string token { get { return game.Scene.DbManager.GameSettings.GetString("token"); } }

		/// <summary>Asks for the server's data versions as the 2-minute check does; true when they came.</summary>
		private bool checkVersions()
		{
			bool? ok = null;
			NotifHandler onDone = n => ok = n.Type == DbSynchroNotif.ON_GET_DISTANT_VERSIONS_SUCCESS;
			var synchro = game.Scene.DbSynchroManager;
			synchro.AddNotifListener(DbSynchroNotif.ON_GET_DISTANT_VERSIONS_SUCCESS, onDone);
			synchro.AddNotifListener("ON_GET_DISTANT_VERSIONS_ERROR", onDone);
			synchro.CheckServerVersions();
			game.RunUntil(() => ok != null, 15);
			synchro.RemoveNotifListener(DbSynchroNotif.ON_GET_DISTANT_VERSIONS_SUCCESS, onDone);
			synchro.RemoveNotifListener("ON_GET_DISTANT_VERSIONS_ERROR", onDone);
			return ok == true;
		}

		[Fact]
		public void ARefusedTokenIsDroppedAndTheNextCallGetsANewOneThatSignsIt()
		{
			Assert.True(game.RunUntil(() => token != null, 15), "no token from the launch");
			string first = token;

			// the server no longer knows the token: it refuses the signature (error 30)
			game.Scene.DbManager.UpdateSetting("token", "stale" + first);
			Assert.False(checkVersions());
			Assert.Null(token);

			// the next call asks for a token first, then goes out signed with it
			Assert.True(checkVersions(), "versions refused:\n" + game.Exceptions);
			string fresh = token;
			Assert.NotNull(fresh);
			Assert.NotEqual(first, fresh);

			Assert.Equal("", game.Exceptions);
		}

		[Fact]
		public void AfterAFaultThePingMarksTheServerReachableAgain()
		{
			var checker = game.Scene.ServerChecker;
			Assert.True(checker.WasReachableAtTheLastCheck);
			game.Server.Answering = false;
			try
			{
				Assert.False(checkVersions());
				Assert.False(checker.WasReachableAtTheLastCheck);
				game.RunFor(6); // a ping or two go unanswered
				Assert.False(checker.WasReachableAtTheLastCheck);
			}
			finally
			{
				game.Server.Answering = true;
			}
			Assert.True(game.RunUntil(() => checker.WasReachableAtTheLastCheck, 20), "the ping did not find the server back");
			Assert.True(checkVersions());
		}

		[Fact]
		public void OnlyAServerSayingSoForcesTheUpdate()
		{
			var bundle = game.Scene.BundleVersionManager;
			// what the bundle version manager sends at start: the app's version, then the update check
			string setVersion = "{\"result\":\"" + game.Scene.Config.GetVar("app_version") + "\"}";
			game.Server.ForceAppUpdate = true;
			try
			{
				game.Scene.DispatchNotif(new JsonNotif("setBundleVersion", true, setVersion));
				Assert.True(game.RunUntil(() => bundle.ShouldForceUpdate, 10), "no forced update");
				Assert.True(bundle.AppstoreVersion > bundle.CurrentBundleVersion);
			}
			finally
			{
				game.Server.ForceAppUpdate = false;
			}
			game.Scene.DispatchNotif(new JsonNotif("setBundleVersion", true, setVersion));
			Assert.True(game.RunUntil(() => !bundle.ShouldForceUpdate, 10), "the update stays forced");
			Assert.Equal("", game.Exceptions);
		}
	}
}
