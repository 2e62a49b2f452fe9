// Stand-in for UnityEngine.Random: one shared generator with a fixed start seed, so runs repeat; InitState reseeds it.
using System;

namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Unity's generator starts from a seed that changes from run to run and uses its own
		/// algorithm, so sequences here never match Unity's, even after the same InitState seed.
		/// </summary>
		private static System.Random rng = new System.Random(0);

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		// 0..1 with both ends included, as Unity's.
		public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive > minInclusive)
			{
				return (int)(minInclusive + (long)(rng.NextDouble() * ((long)maxExclusive - minInclusive)));
			}
			if (maxExclusive < minInclusive)
			{
				return (int)(minInclusive - (long)(rng.NextDouble() * ((long)minInclusive - maxExclusive)));
			}
			return minInclusive;
		}

		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
		{
			var h = Mathf.Lerp(hueMin, hueMax, value);
			var s = Mathf.Lerp(saturationMin, saturationMax, value);
			var v = Mathf.Lerp(valueMin, valueMax, value);
			return Color.HSVToRGB(h, s, v);
		}
	}
}
