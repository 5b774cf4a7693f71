// Stand-in for the engine's UnityEngine.Time: the frame clock, advanced by the player loop.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }

		public static float deltaTime { get; private set; } = 1f / 60f;

		public static float unscaledTime { get; private set; }

		public static float unscaledDeltaTime { get; private set; } = 1f / 60f;

		public static float smoothDeltaTime { get; private set; } = 1f / 60f;

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; private set; }

		public static float realtimeSinceStartup
		{
			get { return (float)EnginePlayer.clock.Elapsed.TotalSeconds; }
		}

		internal static void Advance(float realDelta)
		{
			frameCount++;
			unscaledDeltaTime = realDelta;
			unscaledTime += realDelta;
			// The cap is fixed at 1/3 second here, while Unity takes it from
			// Time.maximumDeltaTime, which this stub lacks.
			deltaTime = System.Math.Min(realDelta, 1f / 3f) * timeScale;
			time += deltaTime;
			smoothDeltaTime = smoothDeltaTime * 0.8f + deltaTime * 0.2f;
		}
	}
}
