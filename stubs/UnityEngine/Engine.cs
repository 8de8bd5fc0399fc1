// Stand-in for Unity's player loop: the frame loop the Player host drives (not a Unity type),
// plus Unity's coroutine types Coroutine, YieldInstruction and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal float resumeAt;
		internal int lastStepFrame = -1;
		internal bool finished;

		internal Coroutine() { }

		internal void Stop() { finished = true; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// The frame loop: the Player calls RunFrame about 60 times a second from one thread.
	/// Each frame: posted actions, input, Awake/Start once, Update, coroutines, then deferred Destroys.
	/// </summary>
	public static class Engine
	{
		private static readonly List<GameObject> gameObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly Queue<Action> posted = new Queue<Action>();
		private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
		private static readonly object sync = new object();

		private static Stopwatch clock;
		private static double lastFrameSeconds;
		private static int frame;

		/// <summary>Longest deltaTime a frame may report (Unity's Time.maximumDeltaTime default).</summary>
		public static float MaximumDeltaTime = 1f / 3f;

		/// <summary>Set by Application.Quit(); the Player then quits.</summary>
		public static bool QuitRequested { get; internal set; }

		public static int FrameCount { get { return frame; } }

		/// <summary>Runs an action on the frame thread at the start of the next frame (callable from any thread).</summary>
		public static void Post(Action action)
		{
			lock (posted) posted.Enqueue(action);
		}

		public static void RunFrame()
		{
			advanceTime();

			while (true)
			{
				Action a;
				lock (posted)
				{
					if (posted.Count == 0) break;
					a = posted.Dequeue();
				}
				try { a(); } catch (Exception e) { ReportException(e); }
			}

			Input.beginFrame();

			MonoBehaviour[] snapshot;
			lock (sync) snapshot = behaviours.ToArray();

			foreach (MonoBehaviour mb in snapshot)
			{
				if (!mb.awoken && isLive(mb)) awake(mb);
			}
			foreach (MonoBehaviour mb in snapshot)
			{
				if (!mb.started && mb.awoken && mb.enabled && isLive(mb))
				{
					mb.started = true;
					invoke(mb, "Start", null, false);
				}
			}
			foreach (MonoBehaviour mb in snapshot)
			{
				if (mb.started && mb.enabled && isLive(mb)) invoke(mb, "Update", null, false);
			}

			pumpCoroutines();
			processDestroys();
			frame++;
		}

		/// <summary>Calls a message (e.g. "OnApplicationPause" with true, "OnApplicationQuit" with null) on every live MonoBehaviour.</summary>
		public static void Broadcast(string methodName, object value)
		{
			MonoBehaviour[] snapshot;
			lock (sync) snapshot = behaviours.ToArray();
			foreach (MonoBehaviour mb in snapshot)
			{
				if (isLive(mb)) invoke(mb, methodName, value, value != null);
			}
		}

		/// <summary>Logs an exception as Unity does (console plus the registered log callback).</summary>
		public static void ReportException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Debug.logMessage(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			lock (sync) return gameObjects.ToArray();
		}

		internal static void Register(GameObject go)
		{
			lock (sync) gameObjects.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			lock (sync)
			{
				gameObjects.Remove(go);
				behaviours.RemoveAll(mb => (object)mb.owner == go);
			}
		}

		internal static void Register(MonoBehaviour mb)
		{
			lock (sync) behaviours.Add(mb);
			// Unity calls Awake as soon as the component exists on an active GameObject.
			if (isLive(mb)) awake(mb);
		}

		internal static void QueueDestroy(Object obj)
		{
			lock (sync) pendingDestroy.Add(obj);
		}

		private static bool isLive(MonoBehaviour mb)
		{
			return !mb.destroyed && (object)mb.owner != null && mb.owner.activeInHierarchy;
		}

		private static void awake(MonoBehaviour mb)
		{
			mb.awoken = true;
			invoke(mb, "Awake", null, false);
		}

		private static void advanceTime()
		{
			if (clock == null)
			{
				clock = Stopwatch.StartNew();
				lastFrameSeconds = 0;
				Time.deltaTime = 1f / 60f;
				Time.time = 0f;
				return;
			}
			double now = clock.Elapsed.TotalSeconds;
			float dt = (float)(now - lastFrameSeconds);
			lastFrameSeconds = now;
			if (dt > MaximumDeltaTime) dt = MaximumDeltaTime;
			Time.deltaTime = dt;
			Time.time += dt;
		}

		private static void processDestroys()
		{
			Object[] list;
			lock (sync)
			{
				list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
			}
			foreach (Object o in list)
			{
				MonoBehaviour mb = o as MonoBehaviour;
				if (mb != null)
				{
					mb.StopAllCoroutines();
					lock (sync) behaviours.Remove(mb);
				}
				o.destroyNow();
			}
		}

		/* ---- messages ---- */

		// Finds a message method on the type or its base classes, private ones included.
		internal static MethodInfo FindMessage(Type type, string name, bool withArgument)
		{
			string key = type.FullName + "|" + name + "|" + withArgument;
			lock (messageCache)
			{
				MethodInfo cached;
				if (messageCache.TryGetValue(key, out cached)) return cached;
				MethodInfo found = null, fallback = null;
				for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name) continue;
						int n = m.GetParameters().Length;
						if (n == (withArgument ? 1 : 0)) { found = m; break; }
						if (n <= 1 && fallback == null) fallback = m;
					}
				}
				if (found == null) found = fallback;
				messageCache[key] = found;
				return found;
			}
		}

		private static void invoke(MonoBehaviour mb, string name, object value, bool withArgument)
		{
			MethodInfo m = FindMessage(mb.GetType(), name, withArgument);
			if (m == null) return;
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { value } : new object[0]);
				// A message returning IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine);
			}
			catch (Exception e)
			{
				ReportException(e);
			}
		}

		/* ---- coroutines ---- */

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			if (!isLive(owner))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.finished = true;
				return c;
			}
			owner.coroutines.Add(c);
			lock (sync) coroutines.Add(c);
			// Runs to its first yield straight away, as in Unity.
			step(c);
			return c;
		}

		private static void step(Coroutine c)
		{
			c.lastStepFrame = frame;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				ReportException(e);
				finish(c);
				return;
			}
			if (c.finished) return; // stopped while it ran
			if (!more)
			{
				finish(c);
				return;
			}
			c.waitFor = c.routine.Current;
			WaitForSeconds ws = c.waitFor as WaitForSeconds;
			if (ws != null) c.resumeAt = Time.time + ws.seconds;
		}

		private static void finish(Coroutine c)
		{
			c.finished = true;
			c.owner.coroutines.Remove(c);
			// A routine waiting on this one resumes straight away, as in Unity.
			Coroutine[] snapshot;
			lock (sync) snapshot = coroutines.ToArray();
			foreach (Coroutine w in snapshot)
			{
				if (!w.finished && w.waitFor == c && isLive(w.owner)) step(w);
			}
		}

		private static bool ready(Coroutine c)
		{
			object w = c.waitFor;
			if (w == null) return true;
			Coroutine inner = w as Coroutine;
			if (inner != null) return inner.finished;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt;
			WWW www = w as WWW;
			if (www != null) return www.isDone;
			return true;
		}

		private static void pumpCoroutines()
		{
			Coroutine[] snapshot;
			lock (sync) snapshot = coroutines.ToArray();
			foreach (Coroutine c in snapshot)
			{
				if (c.finished || c.lastStepFrame == frame) continue;
				if (!isLive(c.owner))
				{
					finish(c);
					continue;
				}
				if (ready(c)) step(c);
			}
			lock (sync) coroutines.RemoveAll(c => c.finished);
		}
	}
}
