/*
 * Checks the 2D interaction system through an InteractionScene, which exposes a player with an
 * Interactor and direction data and moves interactables in and out of the interactor's candidates
 * with Enter and Exit. Each test drives the interactor or a component added to the player. It then
 * asserts on the target, on the call log each test interactable keeps, or on the player's facing
 * and position. Tests that depend on Unity callbacks or input run player-loop frames between
 * steps. The two doubles at the end let a test choose when an interaction animation ends and count
 * triggers.
 */
using System.Collections.Generic;
using Tools;
using Tools2D.Direction;
using Tools2D.Interaction;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using Xunit;

namespace Tests.Tools2DInteraction
{
	public class InteractionTests
	{
		[Fact]
		public void TargetIsTheHighestPriorityThenTheFacedThenTheNearestCandidate()
		{
			using var scene = new InteractionScene(Direction2D.Right);
			// The player faces right, so only Ahead, at x = 3, is on the faced side. Behind is
			// nearer at distance 1 but behind the player. Important, at x = -5, is behind and
			// farthest, yet its priority of 2 should outrank both facing and distance.
			var behind = scene.Interactable("Behind", new Vector2(-1f, 0f));
			var ahead = scene.Interactable("Ahead", new Vector2(3f, 0f));
			var important = scene.Interactable("Important", new Vector2(-5f, 0f), priority: 2);

			// No frame runs between the Enter calls and the asserts, so the target is recomputed
			// as soon as each candidate is added.
			scene.Enter(behind);
			Assert.Same(behind, scene.Interactor.Target.Value);
			scene.Enter(ahead);
			Assert.Same(ahead, scene.Interactor.Target.Value);
			scene.Enter(important);
			Assert.Same(important, scene.Interactor.Target.Value);

			scene.Exit(important);
			Assert.Same(ahead, scene.Interactor.Target.Value);
			// Turning round refreshes the choice: now the nearer one is faced too.
			scene.Direction.SetDirection(Direction2D.Left);
			Assert.Same(behind, scene.Interactor.Target.Value);
			scene.Exit(behind);
			scene.Exit(ahead);
			Assert.Null(scene.Interactor.Target.Value);
			Assert.False(scene.Interactor.IsPartOfTargetCandidate(ahead));
		}

		[Fact]
		public void InteractRunsTheTargetsActionAndTurnsThePlayerTowardsIt()
		{
			using var scene = new InteractionScene(Direction2D.Right);
			// The chest is straight above the player at (0, 2), which is why interacting turns the
			// player from Right to Up.
			var chest = scene.Interactable("Chest", new Vector2(0f, 2f));
			var started = new List<IInteractable>();
			scene.Interactor.OnInteractionStarted.Subscribe(started.Add);
			scene.Enter(chest);

			// Interact logs "pre" then "action" on the target and emits it once on
			// OnInteractionStarted. Stopping while the action still runs adds "cancel" as the
			// third call.
			scene.Interactor.Interact();

			Assert.Equal(new[] { "pre", "action" }, chest.Calls);
			Assert.Equal(new IInteractable[] { chest }, started);
			Assert.Equal(Direction2D.Up, scene.Direction.CurrentDirection);
			scene.Interactor.StopCurrentInteraction();
			Assert.Equal("cancel", chest.Calls[2]);

			// Once the action has ended there is nothing to stop.
			chest.Action.OnNext(Unit.Default);
			// The action has already ended when the Action subject emitted, so this stop adds no
			// fourth call.
			scene.Interactor.StopCurrentInteraction();
			Assert.Equal(3, chest.Calls.Count);
		}

		[Fact]
		public void ADisabledInteractorOrNoTargetDoesNothing()
		{
			using var scene = new InteractionScene();
			var sign = scene.Interactable("Sign", new Vector2(1f, 0f));
			scene.Interactor.Interact();

			scene.Enter(sign);
			// The sign is already the target here, so the empty log shows that disabling the
			// interactor is what blocks the interaction.
			scene.Interactor.Enable(false);
			scene.Interactor.Interact();
			Assert.Empty(sign.Calls);

			scene.Interactor.Enable(true);
			scene.Interactor.Interact();
			Assert.Equal(new[] { "pre", "action" }, sign.Calls);
		}

		[Fact]
		public void AnInteractionAnimatorPlaysBeforeTheAction()
		{
			using var scene = new InteractionScene();
			var npc = scene.Interactable("Npc", new Vector2(1f, 0f));
			// Animate hands back the Done subject, so the action is held until the test emits on
			// it.
			var animator = npc.gameObject.AddComponent<TestAnimator>();
			scene.Enter(npc);

			scene.Interactor.Interact();
			Assert.Equal(new[] { "pre" }, npc.Calls);
			animator.Done.OnNext(Unit.Default);
			animator.Done.OnCompleted();
			Assert.Equal(new[] { "pre", "action" }, npc.Calls);
		}

		[Fact]
		public void AnAutoInteractorIsUsedOnContactAndPushesThePlayerBack()
		{
			using var scene = new InteractionScene(Direction2D.Right);
			var door = scene.Interactable("Door", new Vector2(1f, 0f));
			// The contact starts inactive so that its collider, AutoInteractor, trigger and
			// counter all exist before Unity wakes them on SetActive. It is parented to the door,
			// keeping the same world position (1, 0).
			var contact = scene.New("Contact", new Vector2(1f, 0f), active: false);
			contact.transform.SetParent(door.transform, true);
			contact.AddComponent<BoxCollider2D>().isTrigger = true;
			var auto = contact.AddComponent<AutoInteractor>();
			var trigger = contact.AddComponent(InteractionScene.GameType("Tools2D.Interaction.OnAutoInteractionTrigger"));
			var triggered = contact.AddComponent<CountingTriggerable>();
			contact.SetActive(true);
			// Running a frame lets Unity call Start on the new components before contact.
			PlayerLoop.RunFrames(1);
			int finished = 0;
			auto.OnInteractionFinished.Subscribe(_ => finished++);

			// Entering runs the door's interaction at once and fires the sibling triggerable once.
			// It moves the player to x = -0.5, back from the door at x = 1, and does not leave the
			// auto interactor as a candidate. The finished count rises only when the door's Action
			// emits.
			scene.Enter(auto);

			Assert.Equal(new[] { "pre", "action" }, door.Calls);
			Assert.Equal(1, triggered.Count);
			Assert.Equal(new Vector3(-0.5f, 0f, 0f), scene.Player.transform.position);
			Assert.False(scene.Interactor.IsPartOfTargetCandidate(auto));
			door.Action.OnNext(Unit.Default);
			Assert.Equal(1, finished);
		}

		[Fact]
		public void TheMarkerShowsAboveTheTargetInItsColourAndHidesWithoutIt()
		{
			var prefab = Prefabs.Create("Marker");
			prefab.AddComponent<SpriteRenderer>();
			using var scene = new InteractionScene(addToPlayer: player =>
				SerializedFields.Set(player.AddComponent<CurrentInteractionTargetIndicatorView>(), "_indicatorPrefab", prefab));
			var view = scene.Player.GetComponent<CurrentInteractionTargetIndicatorView>();
			var sign = scene.Interactable("Sign", new Vector2(2f, 0f));
			// 32 x 32 pixels, pivot at the bottom centre, 16 pixels a unit: the centre is 1 unit up.
			sign.Sprite = Sprite.Create(new Texture2D(32, 32), new Rect(0f, 0f, 32f, 32f), new Vector2(0.5f, 0f), 16f);
			sign.Tint = Color.green;
			PlayerLoop.RunFrames(1);

			scene.Enter(sign);
			PlayerLoop.RunFrames(30);

			// The sprite is 32 / 16 = 2 units tall from a bottom pivot, so its top is at y = 2.
			// The expected marker height of 2.25 is 0.25 above that top, in the sign's local
			// space. The clone is found as a child of the sign.
			var marker = sign.transform.Find("Marker(Clone)").gameObject;
			Assert.Same(sign, view.Interactable);
			Assert.True(marker.activeSelf);
			Assert.Equal(new Vector3(0f, 2.25f, 0f), marker.transform.localPosition);
			Assert.Equal(Color.green, marker.GetComponent<SpriteRenderer>().color);
			Assert.Equal(Vector3.one, marker.transform.localScale);

			// Disabling the interactor clears the view and deactivates the same marker object
			// rather than removing it.
			scene.Interactor.Enable(false);
			PlayerLoop.RunFrames(30);
			Assert.Null(view.Interactable);
			Assert.False(marker.activeSelf);
		}

		[Fact]
		public void TheSharedTargetAssetFollowsTheInteractor()
		{
			// The ScriptableObject is shared state. The setter on the player writes the interactor
			// into it and mirrors the target, including the null after the sign exits.
			var shared = ScriptableObject.CreateInstance<InteractorTargetReactiveVariable>();
			using var scene = new InteractionScene(addToPlayer: player =>
				SerializedFields.Set(player.AddComponent<CurrentTargetFromInteractorVariableSetter>(), "_currentTarget", shared));
			var sign = scene.Interactable("Sign", new Vector2(1f, 0f));

			scene.Enter(sign);

			Assert.Same(scene.Interactor, shared.Interactor);
			Assert.Same(sign, shared.CurrentTarget.Value);
			scene.Exit(sign);
			Assert.Null(shared.CurrentTarget.Value);
		}

		[Fact]
		public void TriggerablesFireWhenTheSiblingInteractableFinishes()
		{
			using var scene = new InteractionScene();
			var lever = scene.Interactable("Lever", new Vector2(1f, 0f));
			// The lever is deactivated first so that the counter and TriggerAfterInteraction both
			// exist before either wakes.
			lever.gameObject.SetActive(false);
			var triggered = lever.gameObject.AddComponent<CountingTriggerable>();
			lever.gameObject.AddComponent(InteractionScene.GameType("Tools2D.TriggerAfterInteraction"));
			lever.gameObject.SetActive(true);

			lever.Finished.OnNext(Unit.Default);

			Assert.Equal(1, triggered.Count);
		}

		[Fact]
		public void TheInputActionInteractsOnceTheInteractorIsEnabled()
		{
			var action = new InputAction("Interact");
			using var scene = new InteractionScene(addToPlayer: player =>
				SerializedFields.Set(player.AddComponent<InteractionController>(), "_interactionActionRef", InputActionReference.Create(action)));
			var sign = scene.Interactable("Sign", new Vector2(1f, 0f));
			scene.Enter(sign);
			PlayerLoop.RunFrames(3);

			action.Press();
			PlayerLoop.RunFrames(1);
			Assert.Equal(new[] { "pre", "action" }, sign.Calls);

			scene.Interactor.Enable(false);
			PlayerLoop.RunFrames(3);
			Assert.False(action.enabled);
		}

		[Fact]
		public void ATapOnACandidateInteractsWithItAndATapOnAFarObjectDoesNot()
		{
			// Resetting devices and clearing leftover walk input keep mouse state from earlier
			// tests out of this one. The reset at the end does the same for later tests.
			InputSystem.ResetDevices();
			global::Tests.Tools2DWalk.WalkScene.ClearLeftoverInput();
			var action = new InputAction("Interact");
			using var scene = new InteractionScene(addToPlayer: player =>
				SerializedFields.Set(player.AddComponent<InteractionController>(), "_interactionActionRef", InputActionReference.Create(action)));
			var camera = scene.New("Camera", Vector2.zero);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().aspect = 16f / 9f;
			var near = scene.Interactable("Near", new Vector2(1f, 0f));
			var far = scene.Interactable("Far", new Vector2(-4f, 2f));
			scene.Enter(near);
			PlayerLoop.RunFrames(3);

			// Orthographic size 5 on 1920 x 1080: one unit is 108 pixels from the centre (960, 540).
			Tap(960f - 4f * 108f, 540f + 2f * 108f);
			// The tap above lands at (528, 756), over Far at (-4, 2). Far never entered, so it is
			// not a candidate and must not be interacted with.
			Assert.Empty(far.Calls);
			// (1068, 540) is Near at (1, 0), which is a candidate.
			Tap(960f + 108f, 540f);
			Assert.Equal(new[] { "pre", "action" }, near.Calls);
			InputSystem.ResetDevices();
		}

		/// <summary>
		/// Holds the left button for one frame at the given screen point, then releases it for
		/// another frame, so the input system sees a complete click.
		/// </summary>
		private static void Tap(float x, float y)
		{
			InputState.Change(Mouse.current.position, new Vector2(x, y));
			InputState.Change(Mouse.current.leftButton, 1f);
			PlayerLoop.RunFrames(1);
			InputState.Change(Mouse.current.leftButton, 0f);
			PlayerLoop.RunFrames(1);
		}
	}

	internal sealed class TestAnimator : MonoBehaviour, IInteractionAnimator
	{
		public readonly Subject<Unit> Done = new Subject<Unit>();

		public System.IObservable<Unit> Animate(Interactor interactor) => Done;
	}

	internal sealed class CountingTriggerable : MonoBehaviour, ITriggerable
	{
		public int Count;

		public void Trigger(GameObject source) => Count++;

		public void Cancel()
		{
		}

		public bool HasNoEffect() => false;
	}
}
