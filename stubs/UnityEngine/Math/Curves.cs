// Stand-in for the engine's AnimationCurve, Keyframe, Gradient and its keys: curves and colour
// gradients evaluated at a time.
using System;
using System.Linq;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }

		public float value { get; set; }

		public float inTangent { get; set; }

		public float outTangent { get; set; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] keysValue;

		public AnimationCurve(params Keyframe[] keys)
		{
			keysValue = (keys ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
		}

		public float Evaluate(float time)
		{
			if (keysValue.Length == 0)
			{
				return 0f;
			}
			if (time <= keysValue[0].time)
			{
				return keysValue[0].value;
			}
			Keyframe last = keysValue[keysValue.Length - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			for (int i = 0; i < keysValue.Length - 1; i++)
			{
				Keyframe a = keysValue[i];
				Keyframe b = keysValue[i + 1];
				if (time >= a.time && time <= b.time)
				{
					float dt = b.time - a.time;
					if (dt <= 0f)
					{
						return b.value;
					}
					float t = (time - a.time) / dt;
					float t2 = t * t;
					float t3 = t2 * t;
					float h00 = 2f * t3 - 3f * t2 + 1f;
					float h10 = t3 - 2f * t2 + t;
					float h01 = -2f * t3 + 3f * t2;
					float h11 = t3 - t2;
					return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
				}
			}
			return last.value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;

		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;

		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		/// <summary>
		/// The getter returns the stored array itself, and alphaKeys below does the same, so
		/// editing the elements changes this gradient. Unity returns copies and needs the array
		/// assigned back.
		/// </summary>
		public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

		public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Color Evaluate(float time)
		{
			Color c = EvaluateKeys(colorKeys.OrderBy(k => k.time).Select(k => (k.time, (Vector4)k.color)).ToArray(), time);
			Vector4 a = EvaluateKeys(alphaKeys.OrderBy(k => k.time).Select(k => (k.time, new Vector4(k.alpha, 0f, 0f, 0f))).ToArray(), time);
			c.a = alphaKeys.Length == 0 ? 1f : a.x;
			return c;
		}

		Vector4 EvaluateKeys((float time, Vector4 value)[] keys, float time)
		{
			if (keys.Length == 0)
			{
				return Vector4.one;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 0; i < keys.Length - 1; i++)
			{
				if (time <= keys[i + 1].time)
				{
					float span = keys[i + 1].time - keys[i].time;
					float t = span > 0f ? (time - keys[i].time) / span : 1f;
					return Vector4.Lerp(keys[i].value, keys[i + 1].value, t);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
