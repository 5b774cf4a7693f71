// Stand-in for DOTween's chained settings and controls (DG.Tweening TweenSettingsExtensions and
// TweenExtensions), which no registry serves. Like the original they may be called on a null
// tween (a field not yet set), which they leave alone.
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Settings chained on a new tween, and the building of sequences.
	/// </summary>
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null)
			{
				t.ease = ease;
				t.easeCurve = null;
			}
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			if (t != null)
			{
				t.easeCurve = animCurve;
			}
			return t;
		}

		/// <summary>
		/// Sets the object that DOTween.Kill finds the tween by.
		/// </summary>
		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			if (t != null)
			{
				t.target = target;
			}
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null)
			{
				t.delay = delay;
			}
			return t;
		}

		/// <summary>
		/// Plays the tween the given number of times (-1: without end).
		/// </summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			if (t != null)
			{
				t.loops = loops == 0 ? 1 : loops;
				t.loopType = loopType;
			}
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onComplete = action;
			}
			return t;
		}

		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onStepComplete = action;
			}
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onKill = action;
			}
			return t;
		}

		/// <summary>
		/// Runs the tween from its end value back to the value the target has now.
		/// </summary>
		public static T From<T>(this T t) where T : Tweener
		{
			if (t != null)
			{
				t.MakeFrom();
			}
			return t;
		}

		/// <summary>
		/// Adds the tween at the end of the sequence.
		/// </summary>
		public static Sequence Append(this Sequence s, Tween t)
		{
			if (s != null)
			{
				s.Add(s.Length, t);
			}
			return s;
		}

		/// <summary>
		/// Adds the tween at the start of the one appended or inserted last.
		/// </summary>
		public static Sequence Join(this Sequence s, Tween t)
		{
			if (s != null)
			{
				s.Add(s.LastStart, t);
			}
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			if (s != null)
			{
				s.Add(atPosition, t);
			}
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			if (s != null)
			{
				s.AddInterval(interval);
			}
			return s;
		}
	}

	/// <summary>
	/// Controls on a running tween.
	/// </summary>
	public static class TweenExtensions
	{
		/// <summary>
		/// Stops the tween, first bringing it to its end (and OnComplete) if asked.
		/// </summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.inSequence)
			{
				return;
			}
			t.KillNow(complete);
			TweenManager.Remove(t);
		}

		public static bool IsPlaying(this Tween t)
		{
			return t != null && !t.killed && !t.complete;
		}
	}
}
