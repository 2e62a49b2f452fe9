// Stand-in for UnityEngine.Color: RGBA floats 0..1, HSV conversions, Unity's named colors and "RGBA(1.000, ...)" text.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
		public static Color cyan => new Color(0f, 1f, 1f, 1f);
		public static Color clear => new Color(0f, 0f, 0f, 0f);

		/// <summary>
		/// No clamping here; Unity's non-HDR HSVToRGB clamps each channel to 0..1, so V above 1
		/// gives other colors.
		/// </summary>
		public static Color HSVToRGB(float H, float S, float V)
		{
			if (S == 0f)
			{
				return new Color(V, V, V);
			}
			var h6 = H * 6f;
			var i = (int)Math.Floor(h6);
			var f = h6 - i;
			var p = V * (1f - S);
			var q = V * (1f - S * f);
			var t = V * (1f - S * (1f - f));
			switch (((i % 6) + 6) % 6)
			{
				case 0: return new Color(V, t, p);
				case 1: return new Color(q, V, p);
				case 2: return new Color(p, V, t);
				case 3: return new Color(p, q, V);
				case 4: return new Color(t, p, V);
				default: return new Color(V, p, q);
			}
		}

		public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
		{
			var max = Math.Max(rgbColor.r, Math.Max(rgbColor.g, rgbColor.b));
			var min = Math.Min(rgbColor.r, Math.Min(rgbColor.g, rgbColor.b));
			var delta = max - min;
			V = max;
			S = max > 0f ? delta / max : 0f;
			if (delta <= 0f)
			{
				H = 0f;
				return;
			}
			if (max == rgbColor.r)
			{
				H = (rgbColor.g - rgbColor.b) / delta;
			}
			else if (max == rgbColor.g)
			{
				H = (rgbColor.b - rgbColor.r) / delta + 2f;
			}
			else
			{
				H = (rgbColor.r - rgbColor.g) / delta + 4f;
			}
			H /= 6f;
			if (H < 0f)
			{
				H += 1f;
			}
		}

		public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);

		public static bool operator ==(Color x, Color y) => (Vector4)x == (Vector4)y;
		public static bool operator !=(Color x, Color y) => !(x == y);

		public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);

		public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
		public override bool Equals(object other) => other is Color c && Equals(c);
		public override int GetHashCode() => ((Vector4)this).GetHashCode();

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}
}
