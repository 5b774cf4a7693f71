// Stand-in for the engine's UnityEngine.Random: a seedable random number source.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random source = new System.Random();

		public static void InitState(int seed)
		{
			source = new System.Random(seed);
		}

		public static int seed
		{
			set { InitState(value); }
		}

		public static float value
		{
			get { return (float)source.NextDouble(); }
		}

		public static float Range(float min, float max)
		{
			return min + (float)source.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : source.Next(min, max);
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); }
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(value);
				return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
			}
		}

		public static Quaternion rotation
		{
			get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
		}

		public static Color ColorHSV()
		{
			return Color.HSVToRGB(value, value, value);
		}
	}
}
