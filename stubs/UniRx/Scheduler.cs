// Stand-in for UniRx.Scheduler (MainThread, MainThreadIgnoreTimeScale) and the main-thread frame pump:
// schedulers on the player loop's clock (Time.time / Time.unscaledTime) whose due actions run once a
// frame, when PlayerLoop raises FrameStreams; no threads, no real waiting. An exception there is logged
// and the frame goes on, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine;
using RxScheduler = System.Reactive.Concurrency.IScheduler;

namespace UniRx
{
	public interface IScheduler
	{
	}

	public static class Scheduler
	{
		public static IScheduler MainThread => FrameStreams.MainThread;

		public static IScheduler MainThreadIgnoreTimeScale => FrameStreams.MainThreadIgnoreTimeScale;
	}

	internal sealed class PlayerLoopScheduler : IScheduler, RxScheduler
	{
		private static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

		private sealed class Item
		{
			public double DueTime;
			public long Order;
			public Action Run;
			public bool Cancelled;
		}

		private readonly Func<double> _clock;
		private readonly List<Item> _queue = new List<Item>();
		private long _order;
		private double? _runningDueTime;

		public PlayerLoopScheduler(Func<double> clock)
		{
			_clock = clock;
		}

		private double Clock => _runningDueTime ?? _clock();

		public DateTimeOffset Now => Epoch + TimeSpan.FromSeconds(Clock);

		public IDisposable Schedule<TState>(TState state, Func<RxScheduler, TState, IDisposable> action) => Enqueue(Clock, state, action);

		public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<RxScheduler, TState, IDisposable> action) =>
			Enqueue(Clock + Math.Max(0d, dueTime.TotalSeconds), state, action);

		public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<RxScheduler, TState, IDisposable> action) =>
			Enqueue((dueTime - Epoch).TotalSeconds, state, action);

		private IDisposable Enqueue<TState>(double dueTime, TState state, Func<RxScheduler, TState, IDisposable> action)
		{
			var result = new System.Reactive.Disposables.SingleAssignmentDisposable();
			var item = new Item { DueTime = dueTime, Order = _order++ };
			item.Run = () =>
			{
				if (!item.Cancelled)
					result.Disposable = action(this, state);
			};
			_queue.Add(item);
			return System.Reactive.Disposables.StableCompositeDisposable.Create(result, System.Reactive.Disposables.Disposable.Create(() => item.Cancelled = true));
		}

		// Runs, in due order, the actions due by now that were scheduled before this frame's pass began;
		// those they schedule for now run next frame, so that a stream can't loop within one frame.
		internal void RunDue()
		{
			var now = _clock();
			var lastOrder = _order;
			while (true)
			{
				Item next = null;
				foreach (var item in _queue)
					if (item.DueTime <= now && item.Order < lastOrder && (next == null || item.DueTime < next.DueTime || (item.DueTime == next.DueTime && item.Order < next.Order)))
						next = item;
				if (next == null)
					break;
				_queue.Remove(next);
				_runningDueTime = next.DueTime;
				try
				{
					next.Run();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					_runningDueTime = null;
				}
			}
			_queue.RemoveAll(item => item.Cancelled);
		}
	}

	internal static class FrameStreams
	{
		private sealed class Registration : IDisposable
		{
			public Action Tick;
			public bool Disposed;

			public void Dispose() => Disposed = true;
		}

		internal static readonly PlayerLoopScheduler MainThread = new PlayerLoopScheduler(() => Time.time);
		internal static readonly PlayerLoopScheduler MainThreadIgnoreTimeScale = new PlayerLoopScheduler(() => Time.unscaledTime);
		private static readonly List<Registration> Registrations = new List<Registration>();

		static FrameStreams()
		{
			PlayerLoop.FrameStreams += RunFrame;
		}

		// Calls tick once a frame, from the next FrameStreams pass on, until disposed.
		internal static IDisposable Add(Action tick)
		{
			var registration = new Registration { Tick = tick };
			Registrations.Add(registration);
			return registration;
		}

		private static void RunFrame()
		{
			MainThread.RunDue();
			MainThreadIgnoreTimeScale.RunDue();
			foreach (var registration in Registrations.ToArray())
				if (!registration.Disposed)
				{
					try
					{
						registration.Tick();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			Registrations.RemoveAll(registration => registration.Disposed);
		}
	}
}
