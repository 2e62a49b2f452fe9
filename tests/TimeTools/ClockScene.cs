using System;
using TimeTools;
using Tools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests.TimeTools
{
	/// <summary>
	/// What a scene holds for 028's clock: a ClockUpdater writing a TimeReactiveVariable asset, and a
	/// child object for the triggers and triggerables that act on it. Built inactive, then started.
	/// </summary>
	internal sealed class ClockScene : IDisposable
	{
		// The player loop advances time by PlayerLoop.FrameDuration (1/30 s) per frame.
		public const int FramesPerSecond = 30;

		public readonly TimeReactiveVariable Time = ScriptableObject.CreateInstance<TimeReactiveVariable>();
		public readonly GameObject Root = new GameObject("Clock");
		public readonly GameObject Child = new GameObject("ClockControls");
		public readonly ClockUpdater Clock;

		public ClockScene(bool startAutomatically, bool decrement = false, float? initSeconds = null)
		{
			Root.SetActive(false);
			Child.transform.SetParent(Root.transform);
			Clock = Root.AddComponent<ClockUpdater>();
			SerializedFields.Set(Clock, "_timerVariable", Time);
			SerializedFields.Set(Clock, "_startAutomatically", startAutomatically);
			SerializedFields.Set(Clock, "_decrement", decrement);
			if (initSeconds.HasValue)
			{
				SerializedFields.Set(Clock, "_initValueSeconds", new Optional<float>(initSeconds.Value));
			}
		}

		public static Type GameType(string name) => typeof(ClockUpdater).Assembly.GetType("TimeTools." + name);

		public ITriggerable AddToChild(string typeName) => (ITriggerable)Child.AddComponent(GameType(typeName));

		public void Start() => Root.SetActive(true);

		public double Seconds => Time.Value.TotalSeconds;

		public void Dispose()
		{
			Object.Destroy(Root);
			PlayerLoop.RunFrames(1);
		}
	}

	/// <summary>An ITriggerable as another part would put next to a trigger: counts its calls.</summary>
	internal sealed class TriggerCounter : MonoBehaviour, ITriggerable
	{
		public int Count;

		public void Trigger(GameObject source) => Count++;

		public bool HasNoEffect() => false;
	}
}
