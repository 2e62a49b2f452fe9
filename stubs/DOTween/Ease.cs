// Stand-in for DOTween's Ease and its easing curves: each maps a tween's time fraction (0..1) to its
// progress (0 at the start, 1 at the end); Unset takes DOTween's default ease, OutQuad.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// This stub's Ease has no Flash, InFlash, OutFlash or InOutFlash, unlike DOTween's Ease, so
	/// code that names them does not compile against it.
	/// </summary>
	public enum Ease
	{
		Unset,
		Linear,
		InSine,
		OutSine,
		InOutSine,
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		OutCubic,
		InOutCubic,
		InQuart,
		OutQuart,
		InOutQuart,
		InQuint,
		OutQuint,
		InOutQuint,
		InExpo,
		OutExpo,
		InOutExpo,
		InCirc,
		OutCirc,
		InOutCirc,
		InElastic,
		OutElastic,
		InOutElastic,
		InBack,
		OutBack,
		InOutBack,
		InBounce,
		OutBounce,
		InOutBounce
	}

	internal static class Eases
	{
		/// <summary>
		/// The Back curves always use this fixed overshoot, while in DOTween a tween can set its
		/// own through SetEase's overshoot argument.
		/// </summary>
		private const double Overshoot = 1.70158;

		public static float Evaluate(Ease ease, float t)
		{
			double x = Math.Max(0f, Math.Min(1f, t));
			return (float)Curve(ease == Ease.Unset ? Ease.OutQuad : ease, x);
		}

		private static double Curve(Ease ease, double x)
		{
			switch (ease)
			{
				case Ease.InSine: return 1 - Math.Cos(x * Math.PI / 2);
				case Ease.OutSine: return Math.Sin(x * Math.PI / 2);
				case Ease.InOutSine: return -(Math.Cos(Math.PI * x) - 1) / 2;
				case Ease.InQuad: return In(x, 2);
				case Ease.OutQuad: return Out(x, 2);
				case Ease.InOutQuad: return InOut(x, 2);
				case Ease.InCubic: return In(x, 3);
				case Ease.OutCubic: return Out(x, 3);
				case Ease.InOutCubic: return InOut(x, 3);
				case Ease.InQuart: return In(x, 4);
				case Ease.OutQuart: return Out(x, 4);
				case Ease.InOutQuart: return InOut(x, 4);
				case Ease.InQuint: return In(x, 5);
				case Ease.OutQuint: return Out(x, 5);
				case Ease.InOutQuint: return InOut(x, 5);
				case Ease.InExpo: return x == 0 ? 0 : Math.Pow(2, 10 * x - 10);
				case Ease.OutExpo: return x == 1 ? 1 : 1 - Math.Pow(2, -10 * x);
				case Ease.InOutExpo:
					return x == 0 || x == 1 ? x : x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, -20 * x + 10)) / 2;
				case Ease.InCirc: return 1 - Math.Sqrt(1 - x * x);
				case Ease.OutCirc: return Math.Sqrt(1 - (x - 1) * (x - 1));
				case Ease.InOutCirc:
					return x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * x + 2, 2)) + 1) / 2;
				case Ease.InElastic: return 1 - OutElastic(1 - x);
				case Ease.OutElastic: return OutElastic(x);
				case Ease.InOutElastic: return x < 0.5 ? (1 - OutElastic(1 - 2 * x)) / 2 : (1 + OutElastic(2 * x - 1)) / 2;
				case Ease.InBack: return x * x * ((Overshoot + 1) * x - Overshoot);
				case Ease.OutBack: return 1 - Curve(Ease.InBack, 1 - x);
				case Ease.InOutBack: return x < 0.5 ? Curve(Ease.InBack, 2 * x) / 2 : (1 + Curve(Ease.OutBack, 2 * x - 1)) / 2;
				case Ease.InBounce: return 1 - OutBounce(1 - x);
				case Ease.OutBounce: return OutBounce(x);
				case Ease.InOutBounce: return x < 0.5 ? (1 - OutBounce(1 - 2 * x)) / 2 : (1 + OutBounce(2 * x - 1)) / 2;
				default: return x;
			}
		}

		private static double In(double x, int power) => Math.Pow(x, power);
		private static double Out(double x, int power) => 1 - Math.Pow(1 - x, power);
		private static double InOut(double x, int power) => x < 0.5 ? Math.Pow(2, power - 1) * Math.Pow(x, power) : 1 - Math.Pow(-2 * x + 2, power) / 2;

		private static double OutElastic(double x)
			=> x == 0 || x == 1 ? x : Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * (2 * Math.PI / 3)) + 1;

		private static double OutBounce(double x)
		{
			const double n = 7.5625, d = 2.75;
			if (x < 1 / d)
				return n * x * x;
			if (x < 2 / d)
				return n * (x -= 1.5 / d) * x + 0.75;
			if (x < 2.5 / d)
				return n * (x -= 2.25 / d) * x + 0.9375;
			return n * (x -= 2.625 / d) * x + 0.984375;
		}
	}
}
