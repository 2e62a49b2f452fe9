/*
 * Builds action-sequence test fixtures: game objects that are destroyed together, sequence
 * starters whose tag and action list are written into their serialized fields, and actions
 * configured field by field. The constructor subscribes to the process-wide sequence started and
 * finished events, so Started and Finished record, in arrival order, every starter reported while
 * the scene is alive. Dispose destroys the objects and runs one frame before unsubscribing, so
 * events raised during that frame still land in the lists.
 */
using System;
using System.Collections.Generic;
using ActionSequence;
using Tools;
using UnityEngine;

namespace Tests.ActionSequence
{
	/// <summary>
	/// What a scene holds for the cut-scene jobs: objects, sequence starters with their serialized
	/// list of actions, and the part's internal components added by their type name.
	/// </summary>
	internal sealed class SequenceScene : IDisposable
	{
		/// <summary>
		/// Every object made by NewObject, including each starter's host, so Dispose destroys all
		/// of them.
		/// </summary>
		private readonly List<GameObject> _objects = new List<GameObject>();

		public readonly List<ActionSequenceStarter> Started = new List<ActionSequenceStarter>();
		/// <summary>
		/// Each entry pairs the starter with the bool the finished event carries, named canceled
		/// here.
		/// </summary>
		public readonly List<(ActionSequenceStarter starter, bool canceled)> Finished = new List<(ActionSequenceStarter, bool)>();
		private readonly IDisposable _started;
		private readonly IDisposable _finished;

		public SequenceScene()
		{
			// Observer forwards each OnNext straight to List.Add, so entries appear synchronously
			// while the event fires, with no filtering.
			_started = ActionSequenceEvents.Instance.OnActionSequenceStarted.Subscribe(new Observer<ActionSequenceStarter>(Started.Add));
			_finished = ActionSequenceEvents.Instance.OnActionSequenceFinished.Subscribe(new Observer<(ActionSequenceStarter, bool)>(Finished.Add));
		}

		public GameObject NewObject(string name, bool active = true)
		{
			var gameObject = new GameObject(name, typeof(RectTransform));
			// An inactive object lets a test add and configure components before Awake and
			// OnEnable run; activating it later runs them.
			gameObject.SetActive(active);
			_objects.Add(gameObject);
			return gameObject;
		}

		public ActionSequenceStarter Starter(string tag, params BaseAction[] actions)
		{
			// The fields are set after AddComponent returns on an active object, so Awake and
			// OnEnable have already run; only code that reads them from Start onward sees these
			// values.
			var starter = NewObject("Sequence " + tag).AddComponent<ActionSequenceStarter>();
			SerializedFields.Set(starter, "_tag", tag);
			SerializedFields.Set(starter, "_actions", actions);
			return starter;
		}

		/// <summary>An action as the sequence's list serializes it, its fields set by name.</summary>
		public static T Action<T>(params (string field, object value)[] fields) where T : BaseAction, new()
		{
			// Fields are set in the order given, so a name given twice ends with its last value.
			var action = new T();
			foreach (var (field, value) in fields)
				SerializedFields.Set(action, field, value);
			return action;
		}

		/// <summary>
		/// Example: Wait(1.5, true) yields a WaitAction whose _waitSec receives 1.5 boxed as a
		/// double and whose _runInParallel receives true.
		/// </summary>
		public static WaitAction Wait(double seconds, bool parallel = false) =>
			Action<WaitAction>(("_waitSec", seconds), ("_runInParallel", parallel));

		/// <summary>
		/// GetType with throwOnError true raises a TypeLoadException on an unknown name instead of
		/// handing null to AddComponent.
		/// </summary>
		public static Component AddPartComponent(GameObject gameObject, string typeName) =>
			gameObject.AddComponent(typeof(ActionSequenceStarter).Assembly.GetType(typeName, true));

		/// <summary>A scene trigger firing the triggerables on the object (088 ObjectEnabler) on the given object.</summary>
		public static void EnablerOn(GameObject trigger, GameObject target)
		{
			// The type is resolved in the assembly that defines BaseTrigger, and the lookup throws
			// if the name is not found there.
			var enabler = trigger.AddComponent(typeof(BaseTrigger).Assembly.GetType("Tools.ObjectEnabler", true));
			SerializedFields.Set(enabler, "_gameObject", target);
		}

		public void Dispose()
		{
			// Destroy only takes effect at the end of the frame, which is why one frame runs
			// before the subscriptions are disposed.
			foreach (var gameObject in _objects)
				UnityEngine.Object.Destroy(gameObject);
			PlayerLoop.RunFrames(1);
			_started.Dispose();
			_finished.Dispose();
		}

		/// <summary>
		/// A minimal IObserver adapter: OnError rethrows the stream's exception so that it surfaces
		/// in the test, and completion is ignored.
		/// </summary>
		private sealed class Observer<T> : IObserver<T>
		{
			private readonly Action<T> _onNext;

			public Observer(Action<T> onNext) => _onNext = onNext;

			public void OnNext(T value) => _onNext(value);

			public void OnError(Exception error) => throw error;

			public void OnCompleted()
			{
			}
		}
	}
}
