/*
 * Checks boarding and leaving carriers built with CarrierScene. Interacting puts listed characters
 * on seats and turns off their colliders, physics and usual sorting layer. A drop-off spot
 * releases them onto its ground with a given facing and position, and restores the states recorded
 * before boarding. Further tests cover the sensor-driven get-off button, the player-only canvas
 * and activator, passengers facing the carrier's way, the boarding distance, moving between
 * carriers, repeated or empty operations, and the triggers fired on boarding and leaving. The
 * scene destroys each test's objects on Dispose.
 */
using System;
using System.Collections.Generic;
using Tools;
using Tools2D.Direction;
using Tools2D.PassengerCarrier;
using Tools2D.PassengerCarrier.View;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Tools2DPassengerCarrier
{
	public class PassengerCarrierTests : IDisposable
	{
		private readonly CarrierScene _scene = new CarrierScene();

		public void Dispose() => _scene.Dispose();

		/// <summary>What a scene's triggerable would do: count the triggers it gets.</summary>
		private sealed class TriggerCounter : MonoBehaviour, ITriggerable
		{
			public int Count;

			public void Trigger(GameObject source) => Count++;

			public bool HasNoEffect() => false;
		}

		/// <summary>
		/// Includes colliders on inactive children, so the disabled collider on the hidden child is
		/// checked too.
		/// </summary>
		private static Collider2D[] CollidersOf(PotentialPassenger passenger) => passenger.GetComponentsInChildren<Collider2D>(true);

		[Fact]
		public void InteractingBoardsThePassengersOnTheirSeatsWithoutPhysics()
		{
			var player = _scene.NewCharacter("Player", 0, isPlayer: true);
			var friend = _scene.NewCharacter("Friend", 1, isPlayer: false);
			var carrier = _scene.NewCarrier("boat");
			var interactable = _scene.AddInteractable(carrier, 0f, player, friend);
			carrier.gameObject.SetActive(true);
			var finished = 0;
			interactable.OnInteractionFinished.Subscribe(_ => finished++);
			var boardedOn = new List<PassengerCarrier>();
			player.OnBoardEvent.Subscribe(boardedOn.Add);

			// InteractionAction is subscribed with a null interactor and completes at once: the
			// finished count is already 1 without running a frame.
			interactable.InteractionAction(null).Subscribe();

			Assert.Equal(1, finished);
			Assert.Equal(new[] { carrier }, boardedOn);
			Assert.Same(carrier, player.CurrentCarrier);
			Assert.Equal(2, carrier.Passengers.Count);
			Assert.True(carrier.ContainsPlayer());
			// Each character goes under the seat matching its index, at the seat's origin. Every
			// collider is off, the body is not simulated and each renderer is moved to the seat
			// layer 7.
			Assert.Equal("Seat 0", player.transform.parent.name);
			Assert.Equal("Seat 1", friend.transform.parent.name);
			Assert.Equal(Vector3.zero, player.transform.localPosition);
			Assert.All(CollidersOf(player), c => Assert.False(c.enabled));
			Assert.False(player.GetComponent<Rigidbody2D>().simulated);
			Assert.All(player.GetComponentsInChildren<SpriteRenderer>(true), r => Assert.Equal(CarrierScene.SeatLayer, r.sortingLayerID));
		}

		[Fact]
		public void ADropOffSpotShowsTheButtonThatReleasesThePassengersWhereTheSpotSays()
		{
			var player = _scene.NewCharacter("Player", 0, isPlayer: true);
			var carrier = _scene.NewCarrier("cart");
			var interactable = _scene.AddInteractable(carrier, 0f, player);
			var sensor = carrier.gameObject.AddComponent<DisembarkationSpotSensor>();
			var buttonObject = _scene.NewObject("Get off", parent: carrier.transform);
			var button = buttonObject.AddComponent<Button>();
			buttonObject.AddComponent<PassengerDisembarkButton>();
			carrier.gameObject.SetActive(true);
			var ground = _scene.NewObject("Ground");
			// The ground at x = 10 plus the spot's local offset (1, 2) puts the first listed
			// passenger at (11, 2, 0). Each later passenger would be one unit further right.
			ground.transform.position = new Vector3(10f, 0f, 0f);
			var spot = _scene.NewSpot(ground, new Vector2(1f, 2f), Direction2D.Left, player);
			var released = new List<PassengerDisembarkInfo>();
			spot.OnPassengerDisembark.Subscribe(released.Add);
			interactable.Boarding();
			PlayerLoop.RunFrames(1);
			// The button starts hidden. The messages sent below call the carrier's trigger
			// callbacks directly, so no physics step is needed to enter or leave the spot.
			Assert.False(buttonObject.activeSelf);

			// The vehicle drives onto the spot.
			carrier.gameObject.SendMessage("OnTriggerEnter2D", spot.GetComponent<Collider2D>());
			PlayerLoop.RunFrames(1);
			Assert.Same(spot, sensor.DetectedSpot.Value);
			Assert.True(buttonObject.activeSelf);

			button.onClick.Invoke();

			Assert.Empty(carrier.Passengers);
			Assert.Null(player.CurrentCarrier);
			Assert.Single(released);
			Assert.Same(ground.transform, player.transform.parent);
			Assert.Equal(new Vector3(11f, 2f, 0f), player.transform.position);
			Assert.Equal(Direction2D.Left, player.GetComponent<DirectionDataContainer>().CurrentDirection);
			// Restoring uses the states recorded at boarding. The main collider comes back on, the
			// hidden child's collider was off before boarding and stays off, and renderers return
			// to layer 2.
			Assert.True(player.GetComponent<Collider2D>().enabled);
			Assert.False(player.transform.Find("Hidden").GetComponent<Collider2D>().enabled);
			Assert.True(player.GetComponent<Rigidbody2D>().simulated);
			Assert.All(player.GetComponentsInChildren<SpriteRenderer>(true), r => Assert.Equal(CarrierScene.CharacterLayer, r.sortingLayerID));

			// The vehicle leaves the spot: the button hides.
			carrier.gameObject.SendMessage("OnTriggerExit2D", spot.GetComponent<Collider2D>());
			Assert.Null(sensor.DetectedSpot.Value);
			Assert.False(buttonObject.activeSelf);
		}

		[Fact]
		public void TheVehicleCanvasIsShownOnlyWhileThePlayerRides()
		{
			var player = _scene.NewCharacter("Player", 0, isPlayer: true);
			var friend = _scene.NewCharacter("Friend", 1, isPlayer: false);
			var carrier = _scene.NewCarrier("bus");
			var canvas = _scene.NewObject("Canvas", parent: carrier.transform).AddComponent<Canvas>();
			SerializedFields.Set(carrier.gameObject.AddComponent<PassengerCarrierPlayerUIEnabler>(), "_canvas", canvas);
			var friendOnly = _scene.AddInteractable(carrier, 0f, friend);
			// This second interactable lists only the player and gets no boarding distance, so
			// each Boarding call adds one character.
			var playerOnly = carrier.gameObject.AddComponent<CarrierInteractable>();
			SerializedFields.Set(playerOnly, "_passengers", new[] { player });
			carrier.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.False(canvas.gameObject.activeSelf);

			friendOnly.Boarding();
			PlayerLoop.RunFrames(1);
			// Boarding the friend alone leaves the canvas hidden. Only having the player aboard
			// shows it, and leaving hides it again.
			Assert.False(canvas.gameObject.activeSelf);

			playerOnly.Boarding();
			PlayerLoop.RunFrames(1);
			Assert.True(canvas.gameObject.activeSelf);

			var ground = _scene.NewObject("Ground");
			_scene.NewSpot(ground, Vector2.zero, Direction2D.Down, player).DisembarkAll(carrier);
			PlayerLoop.RunFrames(1);
			Assert.False(canvas.gameObject.activeSelf);
		}

		[Fact]
		public void PassengersFaceTheVehiclesDirection()
		{
			var player = _scene.NewCharacter("Player", 0, isPlayer: true);
			var carrier = _scene.NewCarrier("horse");
			var direction = carrier.gameObject.AddComponent<DirectionDataContainer>();
			carrier.gameObject.AddComponent<PassengersDirectionSetter>();
			var interactable = _scene.AddInteractable(carrier, 0f, player);
			carrier.gameObject.SetActive(true);
			// The carrier faces right before boarding. The boarded passenger takes that direction
			// and keeps following later changes.
			direction.SetDirection(Direction2D.Right);

			interactable.Boarding();
			PlayerLoop.RunFrames(1);
			Assert.Equal(Direction2D.Right, player.DirectionData.CurrentDirection);

			direction.SetDirection(Direction2D.Up);
			PlayerLoop.RunFrames(1);
			Assert.Equal(Direction2D.Up, player.DirectionData.CurrentDirection);
		}

		[Fact]
		public void ABoardingDistanceLeavesFarCharactersBehind()
		{
			var near = _scene.NewCharacter("Near", 0, isPlayer: true);
			var far = _scene.NewCharacter("Far", 1, isPlayer: false);
			// The carrier stays at the origin, so Near is about 1.41 units away, inside the
			// distance of 2. Far is 5 away, so it is left behind with its collider still on.
			near.transform.position = new Vector3(1f, 1f, 0f);
			far.transform.position = new Vector3(5f, 0f, 0f);
			var carrier = _scene.NewCarrier("taxi");
			var interactable = _scene.AddInteractable(carrier, 2f, near, far);
			carrier.gameObject.SetActive(true);

			// Trigger with a null source boards in the same way as interacting.
			interactable.Trigger(null);

			Assert.True(carrier.ContainsPassenger(near));
			Assert.False(carrier.ContainsPassenger(far));
			Assert.True(far.GetComponent<Collider2D>().enabled);
		}

		[Fact]
		public void ChangingVehiclesKeepsTheStatesFromBeforeTheFirstBoarding()
		{
			var player = _scene.NewCharacter("Player", 0, isPlayer: true);
			var first = _scene.NewCarrier("first");
			var second = _scene.NewCarrier("second");
			var firstBoard = _scene.AddInteractable(first, 0f, player);
			var secondBoard = _scene.AddInteractable(second, 0f, player);
			first.gameObject.SetActive(true);
			second.gameObject.SetActive(true);
			firstBoard.Boarding();

			secondBoard.Boarding();
			// Both carriers return the same boarded info, so the states recorded before the first
			// boarding carry over. Had they been recorded again while already aboard, the collider
			// and body would stay off after leaving.
			Assert.Same(first.GetBoardedInfo(player), second.GetBoardedInfo(player));
			Assert.Same(second, player.CurrentCarrier);

			_scene.NewSpot(_scene.NewObject("Ground"), Vector2.zero, Direction2D.Down, player).DisembarkAll(second);
			Assert.True(player.GetComponent<Collider2D>().enabled);
			Assert.True(player.GetComponent<Rigidbody2D>().simulated);
		}

		[Fact]
		public void BoardingTwiceOrReleasingSomeoneNotAboardDoesNothing()
		{
			var player = _scene.NewCharacter("Player", 0, isPlayer: true);
			var walker = _scene.NewCharacter("Walker", 1, isPlayer: false);
			var carrier = _scene.NewCarrier("boat");
			var interactable = _scene.AddInteractable(carrier, 0f, player);
			carrier.gameObject.SetActive(true);
			interactable.Boarding();
			// A second Boarding for a passenger already aboard must not add a second entry.
			interactable.Boarding();
			Assert.Single(carrier.Passengers);

			var spot = _scene.NewSpot(_scene.NewObject("Ground"), Vector2.zero, Direction2D.Down, walker);
			var disembarks = 0;
			var released = 0;
			spot.OnDisembark.Subscribe(_ => disembarks++);
			spot.OnPassengerDisembark.Subscribe(_ => released++);
			// The spot lists only the walker, who is not aboard. OnDisembark still fires once, but
			// no passenger is released and the player stays on.
			spot.DisembarkAll(carrier);

			Assert.Equal(1, disembarks);
			Assert.Equal(0, released);
			Assert.Single(carrier.Passengers);
		}

		[Fact]
		public void AColliderAddedDuringTheRideHasNoStateToRestore()
		{
			var player = _scene.NewCharacter("Player", 0, isPlayer: true);
			var carrier = _scene.NewCarrier("boat");
			var interactable = _scene.AddInteractable(carrier, 0f, player);
			carrier.gameObject.SetActive(true);
			interactable.Boarding();
			// This collider did not exist at boarding, so no state was recorded for it, and
			// releasing the player throws KeyNotFoundException.
			player.gameObject.AddComponent<CircleCollider2D>();

			var spot = _scene.NewSpot(_scene.NewObject("Ground"), Vector2.zero, Direction2D.Down, player);
			Assert.Throws<KeyNotFoundException>(() => spot.DisembarkAll(carrier));
		}

		[Fact]
		public void TriggersFireWhenThePassengerBoardsAndLeaves()
		{
			var player = _scene.NewCharacter("Player", 0, isPlayer: true);
			var carrier = _scene.NewCarrier("boat");
			var interactable = _scene.AddInteractable(carrier, 0f, player);
			carrier.gameObject.SetActive(true);
			var spot = _scene.NewSpot(_scene.NewObject("Ground"), Vector2.zero, Direction2D.Down, player);

			// The trigger objects start inactive so that their fields are set before they wake.
			var onBoard = _scene.NewObject("On board", active: false);
			var boardCounter = onBoard.AddComponent<TriggerCounter>();
			var boardTrigger = onBoard.AddComponent<TriggerAfterPassengerBoardInCarrier>();
			SerializedFields.Set(boardTrigger, "_carrier", carrier);
			SerializedFields.Set(boardTrigger, "_passenger", player);
			var onLeave = _scene.NewObject("On leave", active: false);
			var leaveCounter = onLeave.AddComponent<TriggerCounter>();
			SerializedFields.Set(onLeave.AddComponent<TriggerAfterPassengerDisembark>(), "_disembarkationSpot", spot);
			SerializedFields.Set(onLeave.GetComponent<TriggerAfterPassengerDisembark>(), "_passenger", player);
			var onLeaveCarrier = _scene.NewObject("On leave carrier", active: false);
			var leaveCarrierCounter = onLeaveCarrier.AddComponent<TriggerCounter>();
			var leaveCarrierTrigger = onLeaveCarrier.AddComponent<TriggerAfterPassengerDisembarkFromCarrier>();
			SerializedFields.Set(leaveCarrierTrigger, "_carrier", carrier);
			SerializedFields.Set(leaveCarrierTrigger, "_passenger", player);
			onBoard.SetActive(true);
			onLeave.SetActive(true);
			onLeaveCarrier.SetActive(true);
			PlayerLoop.RunFrames(1);

			interactable.Boarding();
			Assert.Equal(1, boardCounter.Count);
			Assert.Equal(0, leaveCounter.Count);

			// Leaving fires the spot's leave trigger and the carrier's leave trigger once each,
			// and does not fire the boarding trigger again.
			spot.DisembarkAll(carrier);
			Assert.Equal(1, leaveCounter.Count);
			Assert.Equal(1, leaveCarrierCounter.Count);
			Assert.Equal(1, boardCounter.Count);
		}

		[Fact]
		public void AnObjectIsShownWhileThePlayerRidesAnyListedVehicle()
		{
			var player = _scene.NewCharacter("Player", 0, isPlayer: true);
			var boat = _scene.NewCarrier("boat");
			var cart = _scene.NewCarrier("cart");
			var boardCart = _scene.AddInteractable(cart, 0f, player);
			boat.gameObject.SetActive(true);
			cart.gameObject.SetActive(true);
			var map = _scene.NewObject("Map");
			// The activator lists both carriers. The map stays hidden while the player is in
			// neither and shows once the player boards the cart.
			var activator = _scene.NewObject("Activator", active: false).AddComponent<PassengerCarrierPlayerRelatedObjectActivator>();
			SerializedFields.Set(activator, "_carriers", new[] { boat, cart });
			SerializedFields.Set(activator, "_object", map);
			SerializedFields.Set(activator, "_shouldBeActiveIfPlayerIsInside", true);
			activator.gameObject.SetActive(true);
			PlayerLoop.RunFrames(2);
			Assert.False(map.activeSelf);

			boardCart.Boarding();
			PlayerLoop.RunFrames(1);
			Assert.True(map.activeSelf);

			_scene.NewSpot(_scene.NewObject("Ground"), Vector2.zero, Direction2D.Down, player).DisembarkAll(cart);
			PlayerLoop.RunFrames(1);
			Assert.False(map.activeSelf);
		}
	}
}
