/*
 * Checks the notif framework and the frame scheduler. NotifTests build dispatchers and small
 * display trees directly, with no running game. They cover the capture, target and bubble order,
 * listener order when listeners change during a dispatch, and FrontController creating a new
 * command for each notif. FrameTests use the shared StartedGame so real frames advance. There they
 * check deferred calls and how the Coroutiner's stack of prioritised routines runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using com.nordevo.fw.unity.controller;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;

namespace Game.Tests
{
	/// <summary>A command that records each instance run and the notif it got.</summary>
	public class RecordingCommand : ICommand
	{
		/// <summary>
		/// Static because FrontController creates the command instances itself; tests clear the
		/// list before use and read runs in the order they happened.
		/// </summary>
		public static readonly List<KeyValuePair<RecordingCommand, Notif>> Runs = new List<KeyValuePair<RecordingCommand, Notif>>();

		public bool Execute(Notif n)
		{
			// Records which instance ran and the exact notif it got, then reports success.
			Runs.Add(new KeyValuePair<RecordingCommand, Notif>(this, n));
			return true;
		}

		public bool Cancel(Notif n) { return false; }
	}

	public class NotifTests
	{
		[Fact]
		public void DispatchCapturesFromTheRootThenRunsTheTargetThenBubblesFromTheParent()
		{
			Container root = new Container();
			Container mid = new Container();
			DisplayObject leaf = new DisplayObject();
			// Tree of root, then mid, then leaf; dispatching from the leaf makes root and mid its
			// ancestors.
			root.AddChild(mid);
			mid.AddChild(leaf);
			List<string> seen = new List<string>();
			foreach (KeyValuePair<string, NotifDispatcher> d in new Dictionary<string, NotifDispatcher> { { "root", root }, { "mid", mid }, { "leaf", leaf } })
			{
				string name = d.Key;
				NotifDispatcher self = d.Value;
				// The true argument registers a capture listener. Each entry records the phase,
				// whether Target is the leaf and whether CurrentTarget is the listener's own
				// dispatcher.
				d.Value.AddNotifListener("t", n => seen.Add(name + ":capture:" + n.Phase + ":" + (n.Target == leaf) + (n.CurrentTarget == self)), true);
				d.Value.AddNotifListener("t", n => seen.Add(name + ":" + n.Phase + ":" + (n.Target == leaf) + (n.CurrentTarget == self)));
			}
			try
			{
				// A bubbling notif: capture runs root then mid, the target's plain listener runs
				// (not its capture one), then bubbling goes mid then root.
				leaf.DispatchNotif(new Notif("t", true));
				Assert.Equal(new List<string> {
					"root:capture:CAPTURING_PHASE:TrueTrue", "mid:capture:CAPTURING_PHASE:TrueTrue",
					"leaf:AT_TARGET:TrueTrue",
					"mid:BUBBLING_PHASE:TrueTrue", "root:BUBBLING_PHASE:TrueTrue" }, seen);

				seen.Clear();
				// With bubbling off, the dispatch stops after the target.
				leaf.DispatchNotif(new Notif("t", false));
				Assert.Equal(new List<string> {
					"root:capture:CAPTURING_PHASE:TrueTrue", "mid:capture:CAPTURING_PHASE:TrueTrue",
					"leaf:AT_TARGET:TrueTrue" }, seen);
			}
			finally
			{
				// Destroys the tree even when an assertion fails.
				root.Destroy();
			}
		}

		[Fact]
		public void ListenersRunInOrderAndChangesDuringADispatchWaitForTheNext()
		{
			NotifDispatcher d = new NotifDispatcher();
			List<string> seen = new List<string>();
			NotifHandler b = n => seen.Add("b");
			NotifHandler c = n => seen.Add("c");
			NotifHandler added = n => seen.Add("added");
			// While dispatching, the first listener removes b and adds a new listener.
			d.AddNotifListener("t", n => { seen.Add("a"); d.RemoveNotifListener("t", b); d.AddNotifListener("t", added); });
			d.AddNotifListener("t", b);
			d.AddNotifListener("t", c);
			// c is registered twice but runs once per dispatch, so duplicates are ignored.
			d.AddNotifListener("t", c);

			d.DispatchNotif(new Notif("t"));
			// The removal of b already applies in this dispatch, while the listener added during
			// it does not run yet.
			Assert.Equal(new List<string> { "a", "c" }, seen);

			seen.Clear();
			d.DispatchNotif(new Notif("t"));
			// Next time, the added listener runs after c, and the repeated add in a has no effect
			// since it is already registered.
			Assert.Equal(new List<string> { "a", "c", "added" }, seen);
		}

		[Fact]
		public void FrontControllerRunsAFreshCommandPerNotifOfItsType()
		{
			NotifDispatcher d = new NotifDispatcher();
			FrontController fc = new FrontController(d);
			RecordingCommand.Runs.Clear();

			// One class per notif type: a second registration fails, and so does a class that is
			// not an ICommand.
			Assert.True(fc.AddCommandClass("cmd", typeof(RecordingCommand)));
			Assert.False(fc.AddCommandClass("cmd", typeof(RecordingCommand)));
			Assert.False(fc.AddCommandClass("other", typeof(NotifTests)));

			Notif first = new Notif("cmd");
			Notif second = new Notif("cmd");
			d.DispatchNotif(first);
			d.DispatchNotif(second);
			d.DispatchNotif(new Notif("other"));
			Assert.Equal(2, RecordingCommand.Runs.Count);
			Assert.Same(first, RecordingCommand.Runs[0].Value);
			Assert.Same(second, RecordingCommand.Runs[1].Value);
			// Each dispatch gets a new command instance, and each instance gets the notif that was
			// dispatched.
			Assert.NotSame(RecordingCommand.Runs[0].Key, RecordingCommand.Runs[1].Key);

			// After Remove, "cmd" notifs run nothing.
			fc.Remove("cmd");
			d.DispatchNotif(new Notif("cmd"));
			Assert.Equal(2, RecordingCommand.Runs.Count);
		}
	}

	[Collection("Game")]
	public class FrameTests
	{
		private readonly StartedGame game;

		public FrameTests(StartedGame game) { this.game = game; }

		[Fact]
		public void DeferredCallRunsOnceOnALaterFrameUnlessCancelled()
		{
			EnterFrameManager framer = game.Scene.Framer;
			int calls = 0;
			NotifHandler h = n => calls++;
			int cancelledCalls = 0;
			NotifHandler cancelled = n => cancelledCalls++;

			// Deferring the same handler twice still calls it once, and a cancelled deferral never
			// runs.
			framer.DeferCallForNextFrame(h);
			framer.DeferCallForNextFrame(h);
			framer.DeferCallForNextFrame(cancelled);
			framer.CancelDeferedCall(cancelled);
			Assert.Equal(0, calls);

			Assert.True(game.RunUntil(() => calls > 0, 2));
			// Extra frames to show the handler is not called again.
			game.RunFor(0.2);
			Assert.Equal(1, calls);
			Assert.Equal(0, cancelledCalls);
		}

		[Fact]
		public void CallDeferredByADeferredCallWaitsForTheNextFrame()
		{
			EnterFrameManager framer = game.Scene.Framer;
			int ticks = 0;
			NotifHandler count = n => ticks++;
			int outerTick = -1;
			int innerTick = -1;
			NotifHandler inner = n => innerTick = ticks;
			// Outer defers inner while it is itself being run as a deferred call.
			NotifHandler outer = n => { outerTick = ticks; framer.DeferCallForNextFrame(inner); };
			// Counts frames, so each deferred call can note the frame it ran in.
			framer.AddEnterFrameListener(count);
			try
			{
				framer.DeferCallForNextFrame(outer);
				framer.DeferCallForNextFrame(n => { });
				Assert.True(game.RunUntil(() => innerTick >= 0, 2));
				// A call deferred from inside a deferred call runs on a later frame.
				Assert.True(innerTick > outerTick);
			}
			finally
			{
				framer.RemoveEnterFrameListener(count);
			}
		}

		/// <summary>
		/// Logs name plus the step index and yields null once per step, so each step takes a frame,
		/// then logs name plus " end".
		/// </summary>
		private static IEnumerator steps(string name, int count, List<string> log)
		{
			for (int i = 0; i < count; i++)
			{
				log.Add(name + i);
				yield return null;
			}
			log.Add(name + " end");
		}

		[Fact]
		public void StackedRoutinesRunOneAtATimeHighestPriorityFirst()
		{
			GameObject go = new GameObject("testCoroutiner");
			Coroutiner c = go.AddComponent<Coroutiner>();
			c.Id = "test";
			List<string> log = new List<string>();
			try
			{
				c.StackCoroutine(new RoutinePrio(steps("low", 3, log), Priority.LOW));
				c.StackCoroutine(new RoutinePrio(steps("medium", 1, log), Priority.MEDIUM));
				c.StackCoroutine(new RoutinePrio(steps("high", 2, log), Priority.HIGH));
				Assert.True(game.RunUntil(() => log.Contains("low end"), 2));
				// low logs its first step when stacked. Each routine of higher priority that is
				// stacked afterwards puts the running one back and starts at once. When a routine
				// ends, the highest waiting one resumes: high, then medium, then low.
				Assert.Equal(new List<string> { "low0", "medium0", "high0", "high1", "high end", "medium end", "low1", "low2", "low end" }, log);
			}
			finally
			{
				// UnityEngine.Object here; destroying the object also stops its Coroutiner.
				Object.Destroy(go);
			}
		}

		[Fact]
		public void RoutinePutBackByAHigherOneCanBeUnstackedByItsId()
		{
			GameObject go = new GameObject("testCoroutinerUnstack");
			Coroutiner c = go.AddComponent<Coroutiner>();
			c.Id = "testUnstack";
			List<string> log = new List<string>();
			try
			{
				string lowId = c.StackCoroutine(new RoutinePrio(steps("low", 2, log), Priority.LOW));
				c.StackCoroutine(new RoutinePrio(steps("high", 1, log), Priority.HIGH));
				// The low routine, put back after its first step, is removed by the id
				// StackCoroutine returned.
				Assert.True(c.UnstackCoroutine(lowId));
				Assert.True(game.RunUntil(() => log.Contains("high end"), 2));
				// Extra frames to show low does not come back after high ends.
				game.RunFor(0.2);
				Assert.Equal(new List<string> { "low0", "high0", "high end" }, log);
			}
			finally
			{
				Object.Destroy(go);
			}
		}
	}
}
