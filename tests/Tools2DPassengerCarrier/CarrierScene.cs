using System;
using System.Collections.Generic;
using Tools2D.Direction;
using Tools2D.PassengerCarrier;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests.Tools2DPassengerCarrier
{
	/// <summary>
	/// What a scene with a vehicle holds: the carrier with its seats, its boarding interactable and
	/// its drop-off sensor, characters that may ride it, and drop-off spots on the ground.
	/// </summary>
	internal sealed class CarrierScene : IDisposable
	{
		public const int SeatLayer = 7;
		public const int CharacterLayer = 2;

		private readonly List<GameObject> _objects = new List<GameObject>();

		public GameObject NewObject(string name, bool active = true, Transform parent = null)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(active);
			if (parent != null)
				gameObject.transform.parent = parent;
			else
				_objects.Add(gameObject);
			return gameObject;
		}

		/// <summary>A vehicle with the given number of seats, built inactive: activate it to wake it.</summary>
		public PassengerCarrier NewCarrier(string key, int seats = 2)
		{
			var vehicle = NewObject("Carrier " + key, active: false);
			var carrier = vehicle.AddComponent<PassengerCarrier>();
			SerializedFields.Set(carrier, "_key", key);
			var seatList = new PassengerSeat[seats];
			for (int i = 0; i < seats; i++)
			{
				seatList[i] = NewObject("Seat " + i, parent: vehicle.transform).AddComponent<PassengerSeat>();
				SerializedFields.Set(seatList[i], "_layer", SeatLayer);
			}
			var seater = vehicle.AddComponent<PassengersSeater>();
			SerializedFields.Set(seater, "_seats", seatList);
			return carrier;
		}

		public CarrierInteractable AddInteractable(PassengerCarrier carrier, float boardingDistance, params PotentialPassenger[] passengers)
		{
			var interactable = carrier.gameObject.AddComponent<CarrierInteractable>();
			SerializedFields.Set(interactable, "_passengers", passengers);
			SerializedFields.Set(interactable, "_boardingDistance", boardingDistance);
			return interactable;
		}

		/// <summary>
		/// A character with a body, an enabled collider, a disabled one on an inactive child, two
		/// sprites on the character layer and a facing direction, awake.
		/// </summary>
		public PotentialPassenger NewCharacter(string name, int seatIndex, bool isPlayer)
		{
			var character = NewObject(name, active: false);
			character.AddComponent<Rigidbody2D>();
			character.AddComponent<BoxCollider2D>();
			character.AddComponent<SpriteRenderer>().sortingLayerID = CharacterLayer;
			character.AddComponent<DirectionDataContainer>();
			var hidden = NewObject("Hidden", active: false, parent: character.transform);
			hidden.AddComponent<BoxCollider2D>().enabled = false;
			hidden.AddComponent<SpriteRenderer>().sortingLayerID = CharacterLayer;
			var passenger = character.AddComponent<PotentialPassenger>();
			SerializedFields.Set(passenger, "_seatIndex", seatIndex);
			SerializedFields.Set(passenger, "_isPlayer", isPlayer);
			character.SetActive(true);
			return passenger;
		}

		public PassengerDisembarkationSpot NewSpot(GameObject ground, Vector2 localPosition, Direction2D direction, params PotentialPassenger[] passengers)
		{
			var spotObject = NewObject("Spot");
			spotObject.AddComponent<BoxCollider2D>().isTrigger = true;
			var spot = spotObject.AddComponent<PassengerDisembarkationSpot>();
			var infos = new PassengerDisembarkInfo[passengers.Length];
			for (int i = 0; i < passengers.Length; i++)
			{
				infos[i] = new PassengerDisembarkInfo();
				SerializedFields.Set(infos[i], "_passenger", passengers[i]);
				SerializedFields.Set(infos[i], "_parent", ground);
				SerializedFields.Set(infos[i], "_localPosition", localPosition + new Vector2(i, 0f));
				SerializedFields.Set(infos[i], "_direction", direction);
			}
			SerializedFields.Set(spot, "_passengers", infos);
			return spot;
		}

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				Object.Destroy(gameObject);
			PlayerLoop.RunFrames(1);
		}
	}
}
