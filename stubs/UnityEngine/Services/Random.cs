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

		/// <summary>
		/// Max is never returned here; Unity's float Range can return max.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)source.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : source.Next(min, max);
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
	}
}
