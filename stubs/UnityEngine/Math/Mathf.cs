// Stand-in for UnityEngine.Mathf: float math with Unity's rules (Sign(0) is 1, RoundToInt rounds halves to even, Lerp clamps t).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;

		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int value) => Math.Abs(value);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Sign(float f) => f >= 0f ? 1f : -1f;

		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Tan(float f) => (float)Math.Tan(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Log(float f, float p) => (float)Math.Log(f, p);
		public static float Log10(float f) => (float)Math.Log10(f);

		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

		private static int[] perm;

		// Gradient noise on a fixed permutation: smooth, about 0..1, the same for the same input.
		public static float PerlinNoise(float x, float y)
		{
			if (perm == null)
			{
				var p = new int[256];
				for (var i = 0; i < 256; i++)
				{
					p[i] = i;
				}
				var rng = new System.Random(0);
				for (var i = 255; i > 0; i--)
				{
					var j = rng.Next(i + 1);
					(p[i], p[j]) = (p[j], p[i]);
				}
				perm = new int[512];
				for (var i = 0; i < 512; i++)
				{
					perm[i] = p[i & 255];
				}
			}
			var fx = (float)Math.Floor(x);
			var fy = (float)Math.Floor(y);
			var xi = (int)fx & 255;
			var yi = (int)fy & 255;
			x -= fx;
			y -= fy;
			var u = Fade(x);
			var v = Fade(y);
			var aa = perm[perm[xi] + yi];
			var ab = perm[perm[xi] + yi + 1];
			var ba = perm[perm[xi + 1] + yi];
			var bb = perm[perm[xi + 1] + yi + 1];
			var n = Lerp(Lerp(Grad(aa, x, y), Grad(ba, x - 1f, y), u), Lerp(Grad(ab, x, y - 1f), Grad(bb, x - 1f, y - 1f), u), v);
			// The result is clamped to 0..1 here, while Unity's noise can fall slightly outside
			// that range. The permutation comes from a shuffle seeded with 0, so sampled values
			// need not match Unity's for the same input.
			return Clamp01((n + 1f) * 0.5f);
		}

		private static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

		private static float Grad(int hash, float x, float y)
		{
			switch (hash & 3)
			{
				case 0: return x + y;
				case 1: return -x + y;
				case 2: return x - y;
				default: return -x - y;
			}
		}
	}
}
