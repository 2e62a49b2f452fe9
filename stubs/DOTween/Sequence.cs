// Stand-in for DOTween's Sequence: a timeline of nested tweens and callbacks. Append puts a tween at the end,
// Join at the start of the one appended or joined last, AppendInterval lengthens the timeline, AppendCallback
// puts a callback at the end. Rendering a time plays every nested tween reached up to its own time (in
// timeline order, so a later tween on the same value wins and captures its start from the earlier one's end)
// and fires the callbacks crossed. At each new loop the nested tweens are put back to their start, last first.
// A sequence's ease is not applied (DOTween's default for sequences is Linear).
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		private struct Item
		{
			public float At;
			public Tween Tween;
			public TweenCallback Callback;
		}

		private readonly List<Item> _items = new List<Item>();
		private float _lastStart;

		internal Sequence()
		{
			Ease = Ease.Linear;
			DOTween.Add(this);
		}

		internal void Add(float at, Tween tween)
		{
			if (tween == null || tween.Killed || tween.Nested)
				return;
			DOTween.Remove(tween);
			tween.Nested = true;
			if (tween.Loops < 0)
				tween.Loops = 1;
			_items.Add(new Item { At = at, Tween = tween });
			_lastStart = at;
			Duration = Math.Max(Duration, at + tween.Delay + tween.FullDuration);
		}

		internal void AddCallback(float at, TweenCallback callback)
		{
			if (callback != null)
				_items.Add(new Item { At = at, Callback = callback });
		}

		internal float LastStart => _lastStart;

		/// <summary>Puts an empty interval at the start, moving everything after it.</summary>
		internal void Prepend(float interval)
		{
			interval = Math.Max(0f, interval);
			for (var i = 0; i < _items.Count; i++)
			{
				var item = _items[i];
				item.At += interval;
				_items[i] = item;
			}
			_lastStart += interval;
			Duration += interval;
		}

		internal override void Render(float from, float to)
		{
			Locate(to, out var toLoop, out var toFraction);
			int fromLoop;
			float fromTime;
			if (from < 0f)
			{
				fromLoop = 0;
				fromTime = -1f;
			}
			else
			{
				Locate(from, out fromLoop, out var fromFraction);
				fromTime = fromFraction * Duration;
			}
			for (var loop = fromLoop; loop < toLoop; loop++)
			{
				var end = LoopType == LoopType.Yoyo && loop % 2 == 1 ? 0f : Duration;
				RenderTime(fromTime, end);
				if (LoopType == LoopType.Restart)
				{
					RenderStart();
					fromTime = -1f;
				}
				else
					fromTime = end;
			}
			RenderTime(fromTime, toFraction * Duration);
		}

		internal override void RenderStart()
		{
			for (var i = _items.Count - 1; i >= 0; i--)
				_items[i].Tween?.Rewind(true);
		}

		private void RenderTime(float from, float to)
		{
			var forward = to >= from;
			var order = _items.Select((item, index) => (item, index));
			order = forward
				? order.OrderBy(e => e.item.At).ThenBy(e => e.index)
				: order.OrderByDescending(e => e.item.At).ThenByDescending(e => e.index);
			foreach (var (item, _) in order.ToArray())
			{
				if (item.Callback != null)
				{
					if (forward ? from < item.At && item.At <= to : to <= item.At && item.At < from)
						item.Callback();
					continue;
				}
				var tween = item.Tween;
				var local = to - item.At - tween.Delay;
				if (local >= 0f)
					tween.Goto(local);
				else if (tween.Started && tween.Position >= 0f)
					tween.Rewind(true);
			}
		}
	}
}
