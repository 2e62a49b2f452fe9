// Stand-in for DOTween (DG.Tweening): a tween moves its target's value over player-loop time (scaled
// deltaTime) with its ease and loops; it captures its start value on its first update, is killed when
// it completes or its target is destroyed, and can be paused, restarted and killed.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental
	}

	public abstract class Tween
	{
		internal float Duration;
		internal int Loops = 1;
		internal LoopType LoopType;
		internal Ease Ease = Ease.Unset;
		internal Object Target;
		internal bool Playing = true;
		internal bool Started;
		internal bool Killed;
		internal float Elapsed;

		internal abstract void Startup();
		internal abstract void Apply(float progress, int loop);

		internal void Update(float deltaTime)
		{
			if (!Playing)
				return;
			if (!ReferenceEquals(Target, null) && !Target)
			{
				DOTween.Kill(this);
				return;
			}
			if (!Started)
			{
				Startup();
				Started = true;
			}
			Elapsed += deltaTime;
			var loop = Duration <= 0f ? int.MaxValue : (int)Math.Floor(Elapsed / Duration);
			if (Loops >= 0 && loop >= Loops)
			{
				var last = Math.Max(Loops, 1) - 1;
				Apply(Position(1f, last), last);
				DOTween.Kill(this);
				return;
			}
			Apply(Position((Elapsed - loop * Duration) / Duration, loop), loop);
		}

		private float Position(float local, int loop)
			=> Eases.Evaluate(Ease, LoopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - local : local);

		internal void Rewind()
		{
			Elapsed = 0f;
			if (Started)
				Apply(0f, 0);
		}
	}

	public class Tweener : Tween
	{
		private readonly Func<float> _getter;
		private readonly Action<float> _setter;
		private readonly float _endValue;
		private float _startValue;

		internal Tweener(Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			Target = target;
			_getter = getter;
			_setter = setter;
			_endValue = endValue;
			Duration = duration;
			DOTween.Add(this);
		}

		internal override void Startup() => _startValue = _getter();

		internal override void Apply(float progress, int loop)
		{
			var change = _endValue - _startValue;
			var offset = LoopType == LoopType.Incremental ? change * loop : 0f;
			_setter(_startValue + offset + change * progress);
		}
	}

	public static class DOTween
	{
		private static readonly List<Tween> Active = new List<Tween>();

		static DOTween() => PlayerLoop.Tweens += () => Update(Time.deltaTime);

		internal static void Add(Tween tween) => Active.Add(tween);

		internal static void Kill(Tween tween)
		{
			tween.Killed = true;
			tween.Playing = false;
			Active.Remove(tween);
		}

		private static void Update(float deltaTime)
		{
			foreach (var tween in Active.ToArray())
				if (!tween.Killed)
					tween.Update(deltaTime);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
			=> new Tweener(target, () => target.localPosition.x, x => SetLocal(target, 0, x, snapping), endValue, duration);

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
			=> new Tweener(target, () => target.localPosition.y, y => SetLocal(target, 1, y, snapping), endValue, duration);

		private static void SetLocal(Transform target, int axis, float value, bool snapping)
		{
			var p = target.localPosition;
			if (snapping)
				value = (float)Math.Round(value);
			target.localPosition = axis == 0 ? new Vector3(value, p.y, p.z) : new Vector3(p.x, value, p.z);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t.Started || t.Killed)
				return t;
			t.Loops = loops == 0 ? 1 : loops;
			t.LoopType = loopType;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.Ease = ease;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
		{
			if (t.Killed)
				return;
			t.Rewind();
			t.Playing = true;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (!t.Killed)
				t.Playing = false;
			return t;
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			if (t.Killed)
				return;
			if (complete)
			{
				if (!t.Started)
				{
					t.Startup();
					t.Started = true;
				}
				var last = t.Loops < 0 ? 0 : Math.Max(t.Loops, 1) - 1;
				t.Apply(t.LoopType == LoopType.Yoyo && last % 2 == 1 ? 0f : 1f, last);
			}
			DOTween.Kill(t);
		}
	}
}
