// Stand-in for DOTween's static entry (DG.Tweening.DOTween): keeps the playing tweens and updates them once a
// frame from the player loop's tween hook with Time.deltaTime; creates sequences and float tweens; kills the
// tweens of a target (or id).
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		private static readonly List<Tween> Active = new List<Tween>();

		static DOTween() => PlayerLoop.Tweens += () => Update(Time.deltaTime);

		internal static void Add(Tween tween) => Active.Add(tween);

		internal static void Remove(Tween tween) => Active.Remove(tween);

		internal static void Kill(Tween tween)
		{
			tween.Killed = true;
			tween.Playing = false;
			Active.Remove(tween);
		}

		public static Sequence Sequence() => new Sequence();

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
			=> new TweenerCore<float, float, FloatOptions>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, v => v);

		/// <summary>Kills the playing tweens whose target (or id) is the given object; returns how many.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			var count = 0;
			foreach (var tween in Active.ToArray())
				if (!tween.Killed && Equals(tween.Target, targetOrId))
				{
					tween.Kill(complete);
					count++;
				}
			return count;
		}

		private static void Update(float deltaTime)
		{
			foreach (var tween in Active.ToArray())
				if (!tween.Killed)
					tween.Update(deltaTime);
		}
	}
}
