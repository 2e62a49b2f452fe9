// Stand-in for the engine's component life cycle: Awake/OnEnable on activation, pending Start calls,
// FixedUpdate (one fixed step a frame), Update and LateUpdate each frame, OnDisable/OnDestroy on
// destruction at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Holds the player loop's shared state: woken components in wake order, which Start, each
	/// per-frame message and Broadcast walk, and two destruction lists. RunFrame checks delayed
	/// destroys once a frame, after Update coroutines, and moves each one whose time Time.time has
	/// reached into the end-of-frame queue, which DestroyPending empties last.
	/// </summary>
	internal static class Behaviours
	{
		private static readonly List<Component> Awake = new List<Component>();
		private static readonly List<Object> DestroyQueue = new List<Object>();
		private static readonly List<(Object target, float time)> DelayedDestroys = new List<(Object, float)>();

		public static bool IsAwake(Component component) => component.Awoken;

		private static bool IsEnabled(Component component) => !(component is Behaviour b) || b.enabled;

		public static void Wake(Component component)
		{
			if (component.Awoken)
			{
				if (IsEnabled(component))
					Messages.Send(component, "OnEnable");
				return;
			}
			component.Awoken = true;
			Awake.Add(component);
			Messages.Send(component, "Awake");
			if (!component.IsDestroyed && IsEnabled(component) && component.gameObject.activeInHierarchy)
				Messages.Send(component, "OnEnable");
		}

		public static void Send(Component component, string message) => Messages.Send(component, message);

		public static void OnHierarchyActiveChanged(GameObject go, bool active)
		{
			foreach (var component in go.Components.ToArray())
			{
				if (component.IsDestroyed)
					continue;
				if (active)
					Wake(component);
				else if (component.Awoken && IsEnabled(component))
				{
					Messages.Send(component, "OnDisable");
					if (component is MonoBehaviour behaviour)
						Coroutines.StopAll(behaviour);
				}
			}
			foreach (var child in go.transform.Children.ToArray())
				if (child.gameObject.activeSelf)
					OnHierarchyActiveChanged(child.gameObject, active);
		}

		public static void Teardown(GameObject go)
		{
			foreach (var component in go.Components.ToArray())
				Teardown(component);
		}

		public static void Teardown(Component component)
		{
			if (component is MonoBehaviour behaviour)
				Coroutines.StopAll(behaviour);
			if (!component.Awoken)
				return;
			Awake.Remove(component);
			if (IsEnabled(component) && component.gameObject.activeInHierarchy)
				Messages.Send(component, "OnDisable");
			Messages.Send(component, "OnDestroy");
		}

		public static void DestroyAtEndOfFrame(Object target)
		{
			if (!DestroyQueue.Contains(target))
				DestroyQueue.Add(target);
		}

		public static void DestroyAt(Object target, float time) => DelayedDestroys.Add((target, time));

		public static void Broadcast(string message, object[] args)
		{
			foreach (var component in Awake.ToArray())
				if (!component.IsDestroyed && component.gameObject.activeInHierarchy && IsEnabled(component))
					Messages.Send(component, message, args);
			foreach (var asset in ScriptableObject.Live.ToArray())
				Messages.Send(asset, message, args);
		}

		public static void RunFrame(Action afterLateUpdate)
		{
			foreach (var component in Awake.ToArray())
				if (!component.Started && IsRunning(component))
				{
					component.Started = true;
					Messages.Send(component, "Start");
				}
			RunMessage("FixedUpdate");
			RunMessage("Update");
			Coroutines.Tick(false);
			foreach (var due in DelayedDestroys.Where(d => d.time <= Time.time).ToArray())
			{
				DelayedDestroys.Remove(due);
				DestroyAtEndOfFrame(due.target);
			}
			RunMessage("LateUpdate");
			afterLateUpdate();
			Coroutines.Tick(true);
			DestroyPending();
		}

		public static void DestroyPending()
		{
			while (DestroyQueue.Count > 0)
			{
				var target = DestroyQueue[0];
				DestroyQueue.RemoveAt(0);
				if (target)
					target.DestroyNow();
			}
		}

		private static bool IsRunning(Component component)
			=> !component.IsDestroyed && IsEnabled(component) && component.gameObject.activeInHierarchy;

		private static void RunMessage(string message)
		{
			foreach (var component in Awake.ToArray())
				if (component.Started && IsRunning(component))
					Messages.Send(component, message);
		}
	}
}
