// Stand-in for DOTween's tweens (DG.Tweening Tween, Tweener, Sequence), which no registry serves.
// A tween moves a value from where it is to an end value over a duration, after an optional delay,
// along an ease curve, looping if asked; then it applies the end value, calls OnComplete and is
// killed. Tweens advance as the engine stand-in runs frames (DOTweenComponent.Update).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// What every tween and sequence has: target, delay, ease, loops, callbacks, and the move to a
	/// point in time (Goto), which both the frame update and a parent sequence drive.
	/// </summary>
	public abstract class Tween
	{
		internal object target;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.Unset;
		internal AnimationCurve easeCurve;
		internal bool ignoreTimeScale;
		internal TweenCallback onComplete;
		internal TweenCallback onStepComplete;
		internal TweenCallback onKill;

		internal bool killed;
		internal bool started;
		internal bool complete;
		internal bool inSequence;
		internal float elapsed;
		internal int loopsDone;

		/// <summary>
		/// The length of one loop, delay left out.
		/// </summary>
		internal abstract float Duration { get; }

		/// <summary>
		/// Takes the start values, the first time the tween runs past its delay.
		/// </summary>
		internal abstract void Startup();

		/// <summary>
		/// Sets the values for the given position (0 to Duration) within one loop, going forward.
		/// </summary>
		internal abstract void ApplyPosition(float position);

		/// <summary>
		/// Puts the tween at the given time since it began (delay included): applies the value,
		/// and calls OnStepComplete for each loop finished and OnComplete when the last one is.
		/// A time before an earlier one (a parent sequence starting a new loop) rewinds it.
		/// </summary>
		internal void Goto(float time)
		{
			if (killed)
			{
				return;
			}
			var t = time - delay;
			if (t < 0f)
			{
				if (started)
				{
					Rewind();
				}
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			var duration = Duration;
			if (complete)
			{
				if (loops >= 0 && t >= duration * loops)
				{
					return;
				}
				Rewind();
				started = true;
			}
			if (duration <= 0f)
			{
				ApplyLoop(loops < 0 ? 0 : loops - 1, 0f, true);
				loopsDone = loops < 0 ? loopsDone + 1 : loops;
				onStepComplete?.Invoke();
				if (loops >= 0)
				{
					Finish();
				}
				return;
			}
			var loop = (int)Math.Floor(t / duration);
			if (loop < loopsDone)
			{
				loopsDone = loop;
			}
			while (loopsDone < loop && (loops < 0 || loopsDone < loops))
			{
				ApplyLoop(loopsDone, duration, true);
				loopsDone++;
				onStepComplete?.Invoke();
				if (killed)
				{
					return;
				}
				if (loops >= 0 && loopsDone >= loops)
				{
					Finish();
					return;
				}
			}
			ApplyLoop(loopsDone, t - loopsDone * duration, false);
		}

		/// <summary>
		/// Goes to the end of the last loop at once and completes (an endless tween ends its
		/// current loop).
		/// </summary>
		internal void GotoEnd()
		{
			if (killed || complete)
			{
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			ApplyLoop(loops < 0 ? loopsDone : loops - 1, Duration, true);
			Finish();
		}

		internal virtual void Rewind()
		{
			if (started)
			{
				ApplyLoop(0, 0f, false);
			}
			complete = false;
			loopsDone = 0;
		}

		void Finish()
		{
			complete = true;
			onComplete?.Invoke();
		}

		void ApplyLoop(int loop, float position, bool atEnd)
		{
			var duration = Duration;
			if (atEnd)
			{
				position = duration;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
			{
				position = duration - position;
			}
			ApplyPosition(position);
		}

		/// <summary>
		/// The eased share (0 to 1, an overshooting curve going past) of a loop at the position.
		/// </summary>
		internal float EasedShare(float position)
		{
			var duration = Duration;
			var x = duration <= 0f ? 1f : Math.Clamp(position / duration, 0f, 1f);
			if (easeCurve != null)
			{
				return easeCurve.Evaluate(x);
			}
			return EaseCurves.Evaluate(ease, x);
		}

		internal void KillNow(bool completeFirst)
		{
			if (killed)
			{
				return;
			}
			if (completeFirst)
			{
				GotoEnd();
			}
			killed = true;
			onKill?.Invoke();
			OnKilled();
		}

		internal virtual void OnKilled()
		{
		}
	}

	/// <summary>
	/// A tween of one value.
	/// </summary>
	public abstract class Tweener : Tween
	{
		internal bool isFrom;

		/// <summary>
		/// Makes the tween run from the end value to the value the target has now, setting the
		/// target to the end value at once.
		/// </summary>
		internal abstract void MakeFrom();
	}

	/// <summary>
	/// A tween of a value of type T, read and written through a getter and a setter and mixed
	/// by a lerp that may overshoot.
	/// </summary>
	internal sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly float duration;
		T startValue;
		T endValue;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
		}

		internal override float Duration
		{
			get { return duration; }
		}

		internal override void Startup()
		{
			if (!isFrom)
			{
				startValue = getter();
			}
		}

		internal override void ApplyPosition(float position)
		{
			setter(lerp(startValue, endValue, EasedShare(position)));
		}

		internal override void MakeFrom()
		{
			if (isFrom || started)
			{
				return;
			}
			isFrom = true;
			startValue = endValue;
			endValue = getter();
			setter(startValue);
		}
	}

	/// <summary>
	/// Tweens and intervals laid out on one time line, played as one tween.
	/// </summary>
	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
		float length;
		float lastStart;

		internal override float Duration
		{
			get { return length; }
		}

		internal void Add(float at, Tween tween)
		{
			if (tween == null)
			{
				return;
			}
			TweenManager.Remove(tween);
			tween.inSequence = true;
			items.Add(new KeyValuePair<float, Tween>(at, tween));
			lastStart = at;
			var end = at + tween.delay + tween.Duration * Math.Max(tween.loops, 1);
			if (end > length)
			{
				length = end;
			}
		}

		internal float Length
		{
			get { return length; }
		}

		internal float LastStart
		{
			get { return lastStart; }
		}

		internal void AddInterval(float interval)
		{
			length += interval;
		}

		internal override void Startup()
		{
		}

		internal override void ApplyPosition(float position)
		{
			foreach (var item in items.ToArray())
			{
				item.Value.Goto(position - item.Key);
			}
		}

		internal override void Rewind()
		{
			for (var i = items.Count - 1; i >= 0; i--)
			{
				items[i].Value.Rewind();
			}
			complete = false;
			loopsDone = 0;
		}

		internal override void OnKilled()
		{
			foreach (var item in items)
			{
				item.Value.KillNow(false);
			}
		}
	}

	/// <summary>
	/// The tweens that run on their own (not inside a sequence), advanced once a frame.
	/// </summary>
	internal static class TweenManager
	{
		static readonly List<Tween> active = new List<Tween>();
		static DOTweenComponent driver;

		internal static T Add<T>(T tween) where T : Tween
		{
			active.Add(tween);
			if (driver == null)
			{
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<DOTweenComponent>();
			}
			return tween;
		}

		internal static void Remove(Tween tween)
		{
			active.Remove(tween);
		}

		internal static void Update(float deltaTime, float unscaledDeltaTime)
		{
			foreach (var tween in active.ToArray())
			{
				if (!tween.killed && tween.target is UnityEngine.Object target && target == null)
				{
					// The target was destroyed: the tween stops without reaching its end.
					tween.KillNow(false);
				}
				if (tween.killed)
				{
					active.Remove(tween);
					continue;
				}
				tween.elapsed += tween.ignoreTimeScale ? unscaledDeltaTime : deltaTime;
				try
				{
					tween.Goto(tween.elapsed);
					if (tween.complete)
					{
						tween.KillNow(false);
					}
				}
				catch (Exception e)
				{
					// A failing callback stops its own tween, not the others of the frame.
					Debug.LogException(e);
					tween.killed = true;
				}
				if (tween.killed)
				{
					active.Remove(tween);
				}
			}
		}

		internal static int Kill(object targetOrId, bool complete)
		{
			var count = 0;
			foreach (var tween in active.ToArray())
			{
				if (!tween.killed && targetOrId != null && Equals(tween.target, targetOrId))
				{
					tween.KillNow(complete);
					active.Remove(tween);
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// The hidden component whose Update advances the tweens.
	/// </summary>
	internal sealed class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
		}
	}

	/// <summary>
	/// The ease curves, as shares of the way from start (0) to end (1).
	/// </summary>
	internal static class EaseCurves
	{
		internal static float Evaluate(Ease ease, float x)
		{
			switch (ease)
			{
				case Ease.Linear:
					return x;
				case Ease.InOutSine:
					return (float)(-(Math.Cos(Math.PI * x) - 1.0) / 2.0);
				case Ease.OutCubic:
					return 1f - (1f - x) * (1f - x) * (1f - x);
				case Ease.OutCirc:
					return (float)Math.Sqrt(1.0 - (x - 1.0) * (x - 1.0));
				case Ease.OutBack:
				{
					const float c1 = 1.70158f;
					const float c3 = c1 + 1f;
					var y = x - 1f;
					return 1f + c3 * y * y * y + c1 * y * y;
				}
				case Ease.OutBounce:
					return OutBounce(x);
				default:
					return 1f - (1f - x) * (1f - x);
			}
		}

		static float OutBounce(float x)
		{
			const float n1 = 7.5625f;
			const float d1 = 2.75f;
			if (x < 1f / d1)
			{
				return n1 * x * x;
			}
			if (x < 2f / d1)
			{
				x -= 1.5f / d1;
				return n1 * x * x + 0.75f;
			}
			if (x < 2.5f / d1)
			{
				x -= 2.25f / d1;
				return n1 * x * x + 0.9375f;
			}
			x -= 2.625f / d1;
			return n1 * x * x + 0.984375f;
		}
	}
}
