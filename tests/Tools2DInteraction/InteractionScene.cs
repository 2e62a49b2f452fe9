/*
 * Gives the interaction tests a player built as a scene holds it, and interactables whose action
 * the test ends. TestInteractable records each call it gets and hands out an action that ends on
 * the first value pushed to its Action subject. InteractionScene builds the player inactive, runs
 * an optional setup on it, then activates it. It sends trigger enter and exit messages for any
 * object with a collider. Dispose destroys every object made through New.
 */
using System;
using System.Collections.Generic;
using Tools2D.Direction;
using Tools2D.Interaction;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests.Tools2DInteraction
{
	/// <summary>An interactable as the game's objects are: priority, colour, sprite, and an action that ends when the test says.</summary>
	internal sealed class TestInteractable : MonoBehaviour, IInteractable
	{
		/// <summary>
		/// Pushing a value here ends the current action, since InteractionAction hands out
		/// Action.Take(1).
		/// </summary>
		public readonly Subject<Unit> Action = new Subject<Unit>();
		public readonly Subject<Unit> Finished = new Subject<Unit>();
		/// <summary>
		/// Records pre, action and cancel calls in the order they came, so tests can check the
		/// sequence.
		/// </summary>
		public readonly List<string> Calls = new List<string>();
		public int PriorityValue;
		public bool TurnsInteractor = true;
		public Sprite Sprite;
		public Color Tint = Color.red;

		public Sprite Image => Sprite;
		public bool IsImpactingInteractorDirection => TurnsInteractor;
		public int Priority => PriorityValue;
		public Transform Transform => transform;
		public Color Color => Tint;
		public IObservable<Unit> OnInteractionFinished => Finished;

		public void PreInteractionAction(Interactor interactor) => Calls.Add("pre");

		public IObservable<Unit> InteractionAction(Interactor interactor)
		{
			Calls.Add("action");
			// Take(1) completes after one value, so a single OnNext both delivers and completes
			// the action.
			return Action.Take(1);
		}

		public void CancelInteraction() => Calls.Add("cancel");
	}

	/// <summary>
	/// The player as the scene holds it (facing, body, trigger collider, Interactor) and objects
	/// around it; trigger messages are sent as the physics engine would.
	/// </summary>
	internal sealed class InteractionScene : IDisposable
	{
		private readonly List<GameObject> _objects = new List<GameObject>();

		public readonly GameObject Player;
		public readonly DirectionDataContainer Direction;
		public readonly Interactor Interactor;

		public InteractionScene(Direction2D facing = Direction2D.Right, Action<GameObject> addToPlayer = null)
		{
			Player = New("Player", Vector2.zero, active: false);
			Direction = Player.AddComponent<DirectionDataContainer>();
			UnityEngine.SerializedFields.Set(Direction, "_initDirection", facing);
			Player.AddComponent<Rigidbody2D>();
			Player.AddComponent<CircleCollider2D>().isTrigger = true;
			Interactor = Player.AddComponent<Interactor>();
			// Runs before activation so the added components and fields are in place when Awake
			// runs.
			addToPlayer?.Invoke(Player);
			Player.SetActive(true);
		}

		public GameObject New(string name, Vector2 position, bool active = true)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(active);
			gameObject.transform.position = position;
			_objects.Add(gameObject);
			return gameObject;
		}

		public TestInteractable Interactable(string name, Vector2 position, int priority = 0)
		{
			var gameObject = New(name, position);
			// The collider lets Enter and Exit find a Collider2D on the interactable.
			gameObject.AddComponent<BoxCollider2D>();
			var interactable = gameObject.AddComponent<TestInteractable>();
			interactable.PriorityValue = priority;
			return interactable;
		}

		/// <summary>
		/// Sends the other object's collider as the physics engine would on contact; the object
		/// must carry a Collider2D.
		/// </summary>
		public void Enter(Component other) => Player.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());

		public void Exit(Component other) => Player.SendMessage("OnTriggerExit2D", other.GetComponent<Collider2D>());

		/// <summary>
		/// Throws if no type of that name exists in the Interactor's assembly.
		/// </summary>
		public static Type GameType(string name) => typeof(Interactor).Assembly.GetType(name, true);

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				Object.Destroy(gameObject);
			// Destroy takes effect at the end of a frame, so one frame runs to finish it.
			PlayerLoop.RunFrames(1);
		}
	}
}
