// Stand-in for DOTween's entry points (DG.Tweening DOTween and DOVirtual), which no registry serves:
// making sequences and generic tweens, killing tweens by target, and delayed calls.
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Makes sequences and tweens of any value, and kills tweens by their target.
	/// </summary>
	public static class DOTween
	{
		public static Sequence Sequence()
		{
			return TweenManager.Add(new Sequence());
		}

		/// <summary>
		/// Kills the running tweens whose target is the given object, first completing them if
		/// asked; returns how many were killed.
		/// </summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			return TweenManager.Kill(targetOrId, complete);
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
		}
	}

	/// <summary>
	/// Tweens that move no value.
	/// </summary>
	public static class DOVirtual
	{
		/// <summary>
		/// Calls the callback once the delay has passed.
		/// </summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var sequence = DOTween.Sequence();
			sequence.AddInterval(delay);
			sequence.onComplete = callback;
			sequence.ignoreTimeScale = ignoreTimeScale;
			return sequence;
		}
	}
}
