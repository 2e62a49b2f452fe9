// Stand-in for DOTween's shortcuts on Transform and RectTransform (ShortcutExtensions and the UI module's
// RectTransform ones): each makes a tween whose target is the component, moving the named property from its
// value when the tween starts to the end value; the axis shortcuts change one axis and leave the others.
// Snapping rounds the written values. Punch and shake are computed paths that end where they began:
// - DOPunchScale: offset = punch * (1 - t) * sin(pi * vibrato * t), the backward swings scaled by elasticity;
// - DOShakeAnchorPos: vibrato * duration points (at least 2) in random directions turning by about 180
//   degrees +/- randomness, sized strength (per axis) and fading out to 0, joined by straight lines.
// Punch and shake default to a Linear ease.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
	/// <summary>
	/// This stub offers only the shortcuts below, while DOTween also has DORotate, DOMoveX,
	/// DOScaleZ, DOAnchorPos and DOAnchorPosY, so code that calls those does not compile against
	/// it.
	/// </summary>
	public static class ShortcutExtensions
	{
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
			=> Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
			=> target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
			=> Vector3Tween(target, () => target.localScale, v => target.localScale = Axis(target.localScale, 0, v.x, false), new Vector3(endValue, 0f, 0f), duration);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
			=> Vector3Tween(target, () => target.localScale, v => target.localScale = Axis(target.localScale, 1, v.y, false), new Vector3(0f, endValue, 0f), duration);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
			=> Vector3Tween(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
			=> Vector3Tween(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
			=> Vector3Tween(target, () => target.localPosition, v => target.localPosition = Axis(target.localPosition, 0, v.x, snapping), new Vector3(endValue, 0f, 0f), duration);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
			=> Vector3Tween(target, () => target.localPosition, v => target.localPosition = Axis(target.localPosition, 1, v.y, snapping), new Vector3(0f, endValue, 0f), duration);

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
			=> Vector2Tween(target, () => target.anchoredPosition, v => target.anchoredPosition = Axis(target.anchoredPosition, 0, v.x, snapping), new Vector2(endValue, 0f), duration);

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
			=> Vector2Tween(target, () => target.anchorMin, v => target.anchorMin = Snap(v, snapping), endValue, duration);

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
			=> Vector2Tween(target, () => target.anchorMax, v => target.anchorMax = Snap(v, snapping), endValue, duration);

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			elasticity = Math.Max(0f, Math.Min(1f, elasticity));
			return PathTween(target, () => target.localScale, v => target.localScale = v, duration, t =>
			{
				var wave = (float)Math.Sin(Math.PI * Math.Max(vibrato, 1) * t);
				if (wave < 0f)
					wave *= elasticity;
				return punch * ((1f - t) * wave);
			});
		}

		/// <summary>
		/// This stub has only the Vector2 strength form, while DOTween also has an overload that
		/// takes one float strength for both axes.
		/// </summary>
		public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato = 10,
			float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			var count = Math.Max(2, (int)(vibrato * duration));
			var points = new Vector3[count + 2];
			var angle = Random.Range(0f, 360f);
			for (var i = 1; i <= count; i++)
			{
				var size = fadeOut ? 1f - (i - 1f) / count : 1f;
				var radians = angle * Math.PI / 180.0;
				points[i] = new Vector3((float)Math.Cos(radians) * strength.x * size, (float)Math.Sin(radians) * strength.y * size, 0f);
				angle += 180f + Random.Range(-randomness, randomness);
			}
			return PathTween(target, () => target.anchoredPosition, v => target.anchoredPosition = Snap((Vector2)v, snapping), duration, t =>
			{
				var segment = t * (points.Length - 1);
				var i = Math.Min((int)Math.Floor(segment), points.Length - 2);
				var f = segment - i;
				return points[i] + (points[i + 1] - points[i]) * f;
			});
		}

		public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

		private static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
			=> new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, v => v);

		private static TweenerCore<Vector2, Vector2, VectorOptions> Vector2Tween(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
			=> new TweenerCore<Vector2, Vector2, VectorOptions>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, v => v);

		/// <summary>A tween over the start value plus an offset computed from the eased time (0..1).</summary>
		private static Tweener PathTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Func<float, Vector3> offset)
			=> new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, Vector3.zero, duration, (start, _, t) => start + offset(t), v => v)
				.SetEase(Ease.Linear);

		private static Vector3 Axis(Vector3 value, int axis, float component, bool snapping)
		{
			component = snapping ? (float)Math.Round(component) : component;
			return axis == 0 ? new Vector3(component, value.y, value.z) : new Vector3(value.x, component, value.z);
		}

		private static Vector2 Axis(Vector2 value, int axis, float component, bool snapping)
		{
			component = snapping ? (float)Math.Round(component) : component;
			return axis == 0 ? new Vector2(component, value.y) : new Vector2(value.x, component);
		}

		private static Vector3 Snap(Vector3 v, bool snapping)
			=> snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;

		private static Vector2 Snap(Vector2 v, bool snapping)
			=> snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
	}
}
