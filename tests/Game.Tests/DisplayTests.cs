/*
 * Checks how the framework's display tree behaves inside the shared started game: which object a
 * tap reaches, Z sorting, pooling, an impact animation, a tutorial finger and tweens killed
 * mid-frame. Each test instance adds its own Container layer to the game's scene in the
 * constructor, and Dispose destroys that layer again. Shapes made by addShape record their name in
 * touched when a TouchNotif.UP reaches them, and tap turns layer coordinates into the screen
 * pixels that Game.Tap expects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact;
using com.nordevo.project.phonefight.view.ui.tuto;

namespace Game.Tests
{
	/// <summary>
	/// Display objects of the test's own, on a layer added on top of the started game's scene.
	/// </summary>
	[Collection("Game")]
	public class DisplayTests : IDisposable
	{
		private readonly StartedGame game;
		/// <summary>
		/// Every object a test creates hangs below this layer, so destroying the layer in Dispose
		/// removes them all at once.
		/// </summary>
		private readonly Container layer = new Container();
		/// <summary>
		/// Names in the order their UP notifs arrived, shared by the listeners of every shape the
		/// test made.
		/// </summary>
		private readonly List<string> touched = new List<string>();

		public DisplayTests(StartedGame game)
		{
			this.game = game;
			// in front of the game's UIs, which sort themselves with forced Z values
			layer.ForcedZValue = -60000;
			game.Scene.AddChild(layer);
		}

		public void Dispose()
		{
			layer.Destroy();
			// Runs frames for 0.05 s after the destroy, before the next test builds its own layer.
			game.RunFor(0.05);
		}

		private Shape addShape(Container parent, string name, float x, float y, float size, bool interactive)
		{
			Shape s = new Shape();
			s.InitWithColor(size, size, Color.red);
			s.Pos(x, y);
			s.Interactive = interactive;
			// The listener is added whether or not the shape is interactive, so touched shows
			// which shapes the tap really reached.
			s.AddNotifListener(TouchNotif.UP, n => touched.Add(name));
			parent.AddChild(s);
			return s;
		}

		/// <summary>Taps a point of the layer (scene coordinates, y up).</summary>
		private void tap(float x, float y)
		{
			Scene scene = game.Scene;
			// Scene x plus the scaled layer x gives screen x; y is flipped because Tap counts from
			// the top: with the scene at 0,0, scale 1 and a 960 px screen, y 200 becomes 760.
			game.Tap(scene.X + x * scene.ScaleX, Screen.height - (scene.Y + y * scene.ScaleY));
		}

		[Fact]
		public void TapReachesTheTopMostInteractiveChildAndBubblesToTheSceneController()
		{
			addShape(layer, "back", 100, 100, 200, true);
			Container group = new Container();
			layer.AddChild(group);
			Bt bt = new Bt();
			bt.InitWithColor(100, 100, Color.blue);
			bt.Pos(150, 150);
			bt.AddNotifListener(TouchNotif.UP, n => touched.Add("bt"));
			group.AddChild(bt);
			// Cover lies above bt but is not interactive, and hidden lies above that, interactive
			// but invisible; the tap at 200,200 expects both to be passed over.
			addShape(layer, "cover", 100, 100, 200, false);
			addShape(layer, "hidden", 100, 100, 200, true).Visible = false;
			List<Notif> atScene = new List<Notif>();
			NotifHandler sceneUp = n => atScene.Add(n);
			game.Scene.AddNotifListener(TouchNotif.UP, sceneUp);
			RecordingCommand.Runs.Clear();
			// The command records each ACTIVATE the controller runs, so the asserts can check it
			// ran once with bt as the target.
			Assert.True(game.Scene.Controller.AddCommandClass(BtNotif.ACTIVATE, typeof(RecordingCommand)));
			try
			{
				tap(200, 200);
				Assert.Equal(new List<string> { "bt" }, touched);
				Assert.Single(atScene);
				Assert.Same(bt, atScene[0].Target);
				Assert.Single(RecordingCommand.Runs);
				Assert.IsType<BtNotif>(RecordingCommand.Runs[0].Value);
				Assert.Same(bt, RecordingCommand.Runs[0].Value.Target);

				touched.Clear();
				// The test expects this point to reach back alone, and the run count to stay at
				// one because no button was activated.
				tap(120, 120);
				Assert.Equal(new List<string> { "back" }, touched);
				Assert.Single(RecordingCommand.Runs);
			}
			finally
			{
				// The command and the listener are removed even on failure, because later tests
				// use the same scene.
				game.Scene.Controller.Remove(BtNotif.ACTIVATE);
				game.Scene.RemoveNotifListener(TouchNotif.UP, sceneUp);
			}
		}

		[Fact]
		public void ForcedZPutsAnEarlierChildOnTop()
		{
			Shape back = addShape(layer, "back", 100, 100, 200, true);
			Shape front = addShape(layer, "front", 150, 150, 100, true);
			game.RunFor(0.05);
			Assert.True(front.Z < back.Z, "a later child is sorted nearer the camera");

			// A lower Z is nearer the camera, so back now sorts in front of front and takes the
			// tap at 200,200.
			back.ForcedZValue = front.Z - 10;
			tap(200, 200);
			Assert.Equal(new List<string> { "back" }, touched);
		}

		[Fact]
		public void AGameObjectReleasedWithoutDestroyGoesBackToItsPool()
		{
			Pool<MilGameObject> pool = Pools.MilGameObject;
			MilGameObject go = pool.Create();
			// Counted after Create, so a Release that returns the object to the pool raises the
			// count by exactly one.
			int available = pool.AvailableInPool;
			pool.Release(go);
			Assert.Equal(available + 1, pool.AvailableInPool);
		}

		[Fact]
		public void ARafaleImpactCompletesOnceItsLastBulletHasPlayed()
		{
			List<string> assets = new List<string> { "tir" }, uis = new List<string> { "testRafale" };
			bool loaded = false;
			// The bullet images are loaded for the testRafale UI and released in the finally
			// block.
			game.Scene.AssetsManager.StackAssetsForUisAndLoad(assets, uis, Priority.VERY_HIGH, n => loaded = true);
			try
			{
				Assert.True(game.RunUntil(() => loaded, 10), "the bullet images did not load");
				RafaleImpactAnim anim = new RafaleImpactAnim();
				layer.AddChild(anim);
				bool completed = false;
				anim.AddNotifListener(Notif.COMPLETE, n => completed = true);
				anim.Play();
				Assert.True(game.RunUntil(() => completed, 3), "no COMPLETE");
			}
			finally
			{
				game.Scene.AssetsManager.ReleaseAssetsForUis(assets, uis);
			}
		}

		[Fact]
		public void APlacedTutorialFingerStartsItsAnimation()
		{
			TutoFingerComponent finger = new TutoFingerComponent();
			layer.AddChild(finger);
			TutoFingerParam param = new TutoFingerParam();
			param.Action = TutoFingerParam.TutoFingerAction.Place;
			param.Animation = TutoFingerParam.TutoFingerAnimation.Tap;
			finger.SetTutoComponentParam(param);
			game.RunFor(0.1);
			// A first child scaled above 1 after 0.1 s is taken as the tap animation running.
			Assert.True(finger.GetChildAt(0).Scale > 1f, "the hand does not tap");
		}

		[Fact]
		public void TweensKilledByACompletionOfTheSameFrameDoNotCompleteAfterIt()
		{
			// as a face's new behaviour, started by a screen that opens, kills its old loop
			Shape screen = new Shape(), face = new Shape();
			bool oldLoopRan = false;
			WaiterCommand opened = new WaiterCommand(), loop = new WaiterCommand();
			// Both tweens are created in the same frame, so the screen's completion kills the
			// face's tween within that frame, and loop must never complete.
			opened.AddNotifListener(Notif.COMPLETE, n => Tween.KillTweensOf(face));
			loop.AddNotifListener(Notif.COMPLETE, n => oldLoopRan = true);
			Tween.Create(screen).Apply(TweenParams.Create().OnComplete(opened));
			Tween.Create(face).Apply(TweenParams.Create().OnComplete(loop));
			game.RunFor(0.1);
			Assert.False(oldLoopRan);
		}
	}
}
