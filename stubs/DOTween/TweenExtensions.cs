// Stand-in for DOTween's settings and control extensions (TweenSettingsExtensions, TweenExtensions):
// settings are taken before a tween starts; a sequence's Append/Join/AppendInterval/AppendCallback build its
// timeline; Kill(true) first completes the tween (an infinite loop: the end of its current loop); Complete sends
// it to its end (no effect on an infinite loop); Pause stops it where it is, Play resumes it, Restart puts it
// back to its start (and its delay) and plays it.
// Tweens nested in a sequence are not controlled on their own, as in DOTween.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, t.LoopType);

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t.Started || t.Killed || t.Nested)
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

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (!t.Started && !t.Killed)
				t.Delay = Math.Max(0f, delay);
			return t;
		}

		/// <summary>With asPrependedIntervalIfSequence a sequence gets the delay as an interval at its start (played each loop).</summary>
		public static T SetDelay<T>(this T t, float delay, bool asPrependedIntervalIfSequence) where T : Tween
		{
			if (!asPrependedIntervalIfSequence || !(t is Sequence sequence))
				return t.SetDelay(delay);
			sequence.Prepend(delay);
			return t;
		}

		public static T SetAutoKill<T>(this T t) where T : Tween
		{
			if (!t.Started)
				t.AutoKill = true;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.Target = target;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		/// <summary>The tween starts from fromValue instead of the value read when it starts; setImmediately writes it now.</summary>
		public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t,
			T2 fromValue, bool setImmediately = true) where TPlugOptions : struct
		{
			if (t.Started || t.Killed)
				return t;
			t.StartValue = fromValue;
			t.HasStartValue = true;
			if (setImmediately)
				t.Apply(0f);
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			if (!s.Started && !s.Killed)
				s.Add(s.Duration, t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			if (!s.Started && !s.Killed)
				s.Add(s.LastStart, t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			if (!s.Started && !s.Killed)
				s.Duration += Math.Max(0f, interval);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			if (!s.Started && !s.Killed)
				s.AddCallback(s.Duration, callback);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t.Killed || t.Nested)
				return;
			if (complete)
				t.Goto(t.Loops < 0 && t.Duration > 0f
					? ((float)Math.Floor(Math.Max(t.Position, 0f) / t.Duration) + 1f) * t.Duration - 1e-5f
					: t.FullDuration);
			DOTween.Kill(t);
		}

		public static void Complete(this Tween t)
		{
			if (t.Killed || t.Nested || t.Loops < 0)
				return;
			t.Goto(t.FullDuration);
			if (t.AutoKill)
				DOTween.Kill(t);
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (!t.Killed && !t.Nested)
				t.Playing = false;
			return t;
		}

		public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
		{
			if (t.Killed || t.Nested)
				return;
			if (changeDelayTo >= 0f)
				t.Delay = changeDelayTo;
			t.Rewind(includeDelay);
			t.Playing = true;
		}
	}
}
