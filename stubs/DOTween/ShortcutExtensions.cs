// Stand-in for DOTween's shortcuts (DG.Tweening ShortcutExtensions and the UI, sprite and text
// modules), which no registry serves: a tween of one property of an engine object, whose target
// is that object, so DOKill on it stops them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Tweens of engine objects' properties.
	/// </summary>
	public static class ShortcutExtensions
	{
		static readonly Func<float, float, float, float> LerpFloat = (a, b, t) => a + (b - a) * t;

		static readonly Func<Vector2, Vector2, float, Vector2> LerpVector2 =
			(a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);

		static readonly Func<Vector3, Vector3, float, Vector3> LerpVector3 =
			(a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);

		static readonly Func<Color, Color, float, Color> LerpColor =
			(a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

		static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			var tween = new TweenerCore<T>(getter, setter, endValue, duration, lerp);
			tween.target = target;
			return TweenManager.Add(tween);
		}

		/// <summary>
		/// Turns the angles of a rotation so each differs from the start by at most half a turn,
		/// giving the shortest way round.
		/// </summary>
		static Vector3 Nearest(Vector3 from, Vector3 to)
		{
			return new Vector3(from.x + Turn(from.x, to.x), from.y + Turn(from.y, to.y), from.z + Turn(from.z, to.z));
		}

		static float Turn(float from, float to)
		{
			var d = (to - from) % 360f;
			if (d > 180f)
			{
				d -= 360f;
			}
			else if (d < -180f)
			{
				d += 360f;
			}
			return d;
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Make(target, () => target.alpha, x => target.alpha = x, endValue, duration, LerpFloat);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Make(target, () => target.color.a, x =>
			{
				var c = target.color;
				c.a = x;
				target.color = c;
			}, endValue, duration, LerpFloat);
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return Make(target, () => target.color, x => target.color = x, endValue, duration, LerpColor);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Make(target, () => target.color.a, x =>
			{
				var c = target.color;
				c.a = x;
				target.color = c;
			}, endValue, duration, LerpFloat);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Make(target, () => target.localScale, x => target.localScale = x, endValue, duration, LerpVector3);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return Make(target, () => target.localPosition.x, x =>
			{
				var p = target.localPosition;
				p.x = x;
				target.localPosition = p;
			}, endValue, duration, LerpFloat);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return Make(target, () => target.localPosition.y, y =>
			{
				var p = target.localPosition;
				p.y = y;
				target.localPosition = p;
			}, endValue, duration, LerpFloat);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			var start = target.eulerAngles;
			return Make(target, () => start, x => target.rotation = Quaternion.Euler(x), Nearest(start, endValue), duration, LerpVector3);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			var start = target.localEulerAngles;
			return Make(target, () => start, x => target.localRotation = Quaternion.Euler(x), Nearest(start, endValue), duration, LerpVector3);
		}

		/// <summary>
		/// Shakes the scale by the punch, swinging the given number of times with a shrinking
		/// swing, and ends at the scale it started with.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			var start = target.localScale;
			var tween = Make(target, () => 0f, t =>
			{
				var swing = Mathf.Sin(t * Mathf.PI * Math.Max(vibrato, 1)) * (1f - t);
				target.localScale = start + punch * swing;
			}, 1f, duration, LerpFloat);
			tween.ease = Ease.Linear;
			return tween;
		}

		public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration)
		{
			return Make(target, () => new Vector2(target.preferredWidth, target.preferredHeight), x =>
			{
				target.preferredWidth = x.x;
				target.preferredHeight = x.y;
			}, endValue, duration, LerpVector2);
		}

		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
		{
			return Make(target, () => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration, LerpFloat);
		}

		public static Tweener DOIntensity(this Light target, float endValue, float duration)
		{
			return Make(target, () => target.intensity, x => target.intensity = x, endValue, duration, LerpFloat);
		}

		/// <summary>
		/// Kills the tweens of this component, first completing them if asked; returns how many.
		/// </summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return TweenManager.Kill(target, complete);
		}

		public static int DOKill(this Material target, bool complete = false)
		{
			return TweenManager.Kill(target, complete);
		}
	}
}
