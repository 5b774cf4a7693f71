// Part of the engine stand-in (no counterpart in the engine's API): the player loop that the
// engine runs by itself, here driven by the start program, plus the message, coroutine, invoke
// and destroy bookkeeping the other stand-in types share.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// The player loop of the engine stand-in: each frame advances Time, calls Start before a
	/// behaviour's first Update, then Update, invokes, coroutines, LateUpdate, end-of-frame
	/// coroutines, and carries out the destroys of the frame.
	/// </summary>
	public static class EnginePlayer
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

		static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();

		static readonly List<Action> later = new List<Action>();

		internal static readonly Stopwatch clock = Stopwatch.StartNew();

		/// <summary>Set when Application.Quit was called; Run stops at the end of that frame.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Scene builders by scene name: SceneManager.LoadScene runs the one of the scene it loads, in place of the scene file.</summary>
		public static Dictionary<string, Action> SceneBuilders { get; } = new Dictionary<string, Action>();

		/// <summary>The folder Application.dataPath names (by default the nearest 001_Assets folder above the working or program folder); streamingAssetsPath is its StreamingAssets.</summary>
		public static string DataPath
		{
			get { return Application.DataPathSetting; }
			set { Application.DataPathSetting = value; }
		}

		/// <summary>The folder Application.persistentDataPath names (by default one under the user's local application data).</summary>
		public static string PersistentDataPath
		{
			get { return Application.PersistentDataPathSetting; }
			set { Application.PersistentDataPathSetting = value; }
		}

		/// <summary>The folder Resources.Load reads from (by default Resources under DataPath).</summary>
		public static string ResourcesPath { get; set; }

		/// <summary>Runs one frame that took deltaTime seconds.</summary>
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			RunLater();
			List<MonoBehaviour> behaviours = LiveBehaviours();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.started && b.enabledInEffect && !b.destroyed)
				{
					b.started = true;
					if (SendMessage(b, "Start") is IEnumerator routine && b.gameObject.activeInHierarchy)
					{
						StartCoroutine(b, routine);
					}
				}
			}
			Call(behaviours, "Update");
			RunInvokes();
			StepCoroutines(false);
			Call(LiveBehaviours(), "LateUpdate");
			StepCoroutines(true);
			RunDestroys();
			Input.EndFrame();
		}

		/// <summary>Runs frames at the pace of framesPerSecond until stop returns true or the application quits.</summary>
		public static void Run(Func<bool> stop, int framesPerSecond = 60)
		{
			double frameLength = 1.0 / framesPerSecond;
			double last = clock.Elapsed.TotalSeconds;
			while (!QuitRequested && (stop == null || !stop()))
			{
				double now = clock.Elapsed.TotalSeconds;
				Frame((float)Math.Max(now - last, 1e-4));
				last = now;
				double wait = frameLength - (clock.Elapsed.TotalSeconds - now);
				if (wait > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
			}
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.all.ToList())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is MonoBehaviour mb)
						{
							result.Add(mb);
						}
					}
				}
			}
			return result;
		}

		static void Call(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.started && b.enabledInEffect && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					SendMessage(b, message);
				}
			}
		}

		internal static void Later(Action action)
		{
			later.Add(action);
		}

		static void RunLater()
		{
			List<Action> now = later.ToList();
			later.Clear();
			foreach (Action action in now)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name), out MethodInfo found))
				{
					return found;
				}
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				{
					found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (found != null)
					{
						break;
					}
				}
				methods[(type, name)] = found;
				return found;
			}
		}

		internal static object SendMessage(Object target, string name)
		{
			MethodInfo method = Find(target.GetType(), name);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { Owner = owner, Routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in coroutines.Where(c => c.Owner == (object)owner && match(c)).ToList())
			{
				c.finished = true;
				coroutines.Remove(c);
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object wait = c.waitingOn;
			if (wait is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame || c.lastStepFrame == Time.frameCount)
			{
				return false;
			}
			switch (wait)
			{
				case null:
					return true;
				case WaitForSeconds _:
					return Time.time >= c.resumeAt;
				case Coroutine other:
					return other.finished;
				case AsyncOperation op:
					return op.isDone;
				case CustomYieldInstruction custom:
					return !custom.keepWaiting;
				default:
					return true;
			}
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!c.finished && Ready(c, endOfFrame))
				{
					Advance(c);
				}
			}
		}

		static void Advance(Coroutine c)
		{
			c.lastStepFrame = Time.frameCount;
			c.waitingOn = null;
			while (!c.finished)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.finished)
				{
					return;
				}
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitingOn = current;
				if (current is WaitForSeconds seconds)
				{
					c.resumeAt = Time.time + seconds.seconds;
				}
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.finished = true;
			coroutines.Remove(c);
		}

		sealed class InvokeEntry
		{
			internal MonoBehaviour Owner;

			internal string Method;

			internal float Time;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = UnityEngine.Time.time + time });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.ToList())
			{
				if (entry.Time > Time.time || !invokes.Contains(entry))
				{
					continue;
				}
				invokes.Remove(entry);
				if (!entry.Owner.destroyed)
				{
					SendMessage(entry.Owner, entry.Method);
				}
			}
		}

		internal static void QueueDestroy(Object target, float delay)
		{
			if (delay <= 0f)
			{
				target.destroyPending = true;
			}
			destroys.Add((target, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach ((Object target, float time) entry in destroys.ToList())
			{
				if (entry.time <= Time.time)
				{
					destroys.Remove(entry);
					if (!entry.target.destroyed)
					{
						entry.target.DestroyNow();
					}
				}
			}
		}

		internal static void DestroyScene(SceneManagement.Scene scene)
		{
			foreach (GameObject go in GameObject.all.ToList())
			{
				if (!go.destroyed && go.transform.parent == null && !go.persistent && go.sceneValue == scene)
				{
					go.DestroyNow();
				}
			}
		}
	}
}
