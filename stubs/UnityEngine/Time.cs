// Stand-in for UnityEngine.Time: advanced by the player loop stand-in by a fixed step.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		public static float time { get; private set; }
		public static double timeAsDouble => time;
		public static float unscaledTime { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = PlayerLoop.FrameDuration;
		// One fixed step a frame, so the last fixed step's unscaled time is the frame's.
		public static float fixedUnscaledTime => unscaledTime;
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
	}
}
