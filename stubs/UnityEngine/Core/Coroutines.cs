// Stand-in for the engine's coroutine types: Coroutine and the yield instructions a coroutine can
// wait on (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitUntil,
// WaitWhile, CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

		internal MonoBehaviour Owner;

		internal IEnumerator Routine;

		internal object waitingOn;

		internal float resumeAt;

		internal int lastStepFrame = -1;

		internal bool finished;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float waitUntil = -1f;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (waitUntil < 0f)
				{
					waitUntil = Time.realtimeSinceStartup + waitTime;
				}
				if (Time.realtimeSinceStartup < waitUntil)
				{
					return true;
				}
				waitUntil = -1f;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return predicate(); }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Action activate;

		bool allowActivation = true;

		public bool isDone { get; internal set; }

		public float progress { get; internal set; }

		public int priority { get; set; }

		public bool allowSceneActivation
		{
			get { return allowActivation; }
			set
			{
				allowActivation = value;
				if (value && activate != null && !isDone)
				{
					Action a = activate;
					activate = null;
					EnginePlayer.Later(a);
				}
			}
		}

		/// <summary>
		/// A handler added after Complete has run is never called in this stub, unlike Unity, which
		/// calls a handler registered after completion at once.
		/// </summary>
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			progress = 1f;
			isDone = true;
			completed?.Invoke(this);
		}
	}
}
