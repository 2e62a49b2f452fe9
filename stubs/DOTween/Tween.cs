// Stand-in for DOTween's tweens (DG.Tweening): a tween plays on the player loop's scaled time (Time.deltaTime,
// DOTween's default update), waits its delay, then moves its value with its ease over its loops. Its position
// is the time since its delay ended; rendering a position writes the value (a Tweener) or plays the nested
// tweens and callbacks (a Sequence). It captures its start value when first rendered, fires OnComplete when it
// reaches its end, then is killed (auto-kill) or stays paused at the end. A tween whose target is a destroyed
// Unity object is killed, as DOTween's safe mode does. Tweens nested in a sequence play only through it.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public abstract class Tween
	{
		internal object Target;
		internal float Duration;
		internal int Loops = 1;
		internal LoopType LoopType;
		internal Ease Ease = Ease.Unset;
		internal float Delay;
		internal bool AutoKill = true;
		internal bool Playing = true;
		internal bool Started;
		internal bool Killed;
		internal bool Completed;
		internal bool Nested;
		internal float DelayElapsed;
		/// <summary>Time since the delay ended; -1 before the first render (so callbacks at 0 fire once).</summary>
		internal float Position = -1f;
		public TweenCallback onComplete;

		internal float FullDuration => Duration <= 0f ? 0f : Loops < 0 ? float.PositiveInfinity : Duration * Loops;

		internal virtual void Startup() { }

		/// <summary>Renders the tween at position `to`, coming from position `from`.</summary>
		internal abstract void Render(float from, float to);

		/// <summary>Puts what the tween drives back to its start, for a restart.</summary>
		internal abstract void RenderStart();

		internal void Update(float deltaTime)
		{
			if (!Playing || Killed)
				return;
			if (Target is Object unityObject && !unityObject)
			{
				DOTween.Kill(this);
				return;
			}
			if (DelayElapsed < Delay)
			{
				DelayElapsed += deltaTime;
				if (DelayElapsed < Delay)
					return;
				deltaTime = DelayElapsed - Delay;
				DelayElapsed = Delay;
			}
			Goto(Math.Max(Position, 0f) + deltaTime);
			if (Completed && !Killed)
			{
				if (AutoKill)
					DOTween.Kill(this);
				else
					Playing = false;
			}
		}

		internal void Goto(float position)
		{
			if (!Started)
			{
				Started = true;
				Startup();
			}
			var to = Math.Min(position, FullDuration);
			var from = Position;
			Position = to;
			Render(from, to);
			if (!Completed && to >= FullDuration)
			{
				Completed = true;
				onComplete?.Invoke();
			}
		}

		/// <summary>Back to before the first render: what it drives returns to its start; the delay is waited again if asked.</summary>
		internal void Rewind(bool includeDelay)
		{
			if (Started)
				RenderStart();
			Position = -1f;
			Completed = false;
			if (includeDelay)
				DelayElapsed = 0f;
		}

		/// <summary>Loop index and fraction of the loop (0..1) at a position; a yoyo loop runs backwards.</summary>
		internal void Locate(float position, out int loop, out float fraction)
		{
			if (Duration <= 0f || position >= FullDuration)
			{
				loop = Math.Max(Loops, 1) - 1;
				fraction = 1f;
			}
			else
			{
				loop = (int)Math.Floor(Math.Max(position, 0f) / Duration);
				fraction = (Math.Max(position, 0f) - loop * Duration) / Duration;
			}
			if (LoopType == LoopType.Yoyo && loop % 2 == 1)
				fraction = 1f - fraction;
		}
	}

	public abstract class Tweener : Tween
	{
		internal abstract void Apply(float progress);

		internal override void Render(float from, float to)
		{
			Locate(to, out _, out var fraction);
			Apply(Eases.Evaluate(Ease, fraction));
		}

		internal override void RenderStart() => Apply(0f);
	}
}
