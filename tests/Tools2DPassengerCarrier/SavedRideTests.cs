/*
 * Tests that a carrier ride is written to a save entry while the player is aboard and cleared when
 * they get off. They also check that a ride saved in this scene brings the boat and player back,
 * and that one saved in another scene is dropped in favour of a spawn point. AddRideSave must run
 * before scene.Save.Start so the ride entry is in the save list that Start works from. NewBoat
 * returns a boat that has every serialized field set but is still inactive, so its components
 * start only when the test activates it.
 */
using SaveSystem;
using Tests.SaveSystem;
using Tests.Tools2D;
using Tools;
using Tools.Interfaces;
using Tools2D.Direction;
using Tools2D.PassengerCarrier;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Tests.Tools2DPassengerCarrier
{
	public class SavedRideTests
	{
		/// <summary>A scene's spawn point: moves the tagged player to itself.</summary>
		private sealed class PlayerSpawnPoint : SpawnPointHandler, ITag
		{
			public GameObject Player;

			public string Tag => "Player";

			/// <summary>
			/// Moves the player, not the spawn point, to this object's position; the third test
			/// places it at (-3, 1, 0) and expects the player there.
			/// </summary>
			public override void Teleport() => Player.transform.position = transform.position;
		}

		private static PassengerCarrierSavedDataHolder AddRideSave(PlayerPositionScene scene)
		{
			var ride = SaveScene.NewSaveData<PassengerCarrierSavedDataHolder>("carrier", 3, new SerializablePassengerCarrierSavedData());
			// Replaces the scene's save list with its own five entries plus the ride, so the ride
			// is handled like the other saves.
			scene.Save.List.SetValue(new BasicSaveData[] { scene.Save.Duration, scene.Save.Name, scene.Save.Sessions, scene.Save.PlayerId, scene.Position, ride });
			return ride;
		}

		/// <summary>The boat the player rides, with its restorer, built inactive.</summary>
		private static (PassengerCarrier boat, PotentialPassenger player, CarrierSpawnerFromSavedData spawner) NewBoat(CarrierScene carriers, PlayerPositionScene scene, PassengerCarrierSavedDataHolder ride)
		{
			// Built as the player, which the carrier save and restore code checks for.
			var player = carriers.NewCharacter("Player", 0, isPlayer: true);
			var boat = carriers.NewCarrier("boat");
			var interactable = carriers.AddInteractable(boat, 0f, player);
			// This component writes the boat's key into the ride save when the player boards and
			// clears it when they get off.
			SerializedFields.Set(boat.gameObject.AddComponent<PlayerCarriedStatusSetter>(), "_carrierSavedData", ride);
			// The restorer reads the saved scene, position and ride, then either puts the boat and
			// its interaction back or falls back to the spawn point variable.
			var spawner = boat.gameObject.AddComponent<CarrierSpawnerFromSavedData>();
			SerializedFields.Set(spawner, "_carrier", boat);
			SerializedFields.Set(spawner, "_relatedInteraction", interactable);
			SerializedFields.Set(spawner, "_sceneList", scene.Scenes);
			SerializedFields.Set(spawner, "_positionSavedData", scene.Position);
			SerializedFields.Set(spawner, "_carrierData", ride);
			SerializedFields.Set(spawner, "_spawnPointVariable", scene.SpawnPoint);
			return (boat, player, spawner);
		}

		[Fact]
		public void TheRideIsSavedWhileThePlayerIsAboard()
		{
			using var scene = new PlayerPositionScene();
			using var carriers = new CarrierScene();
			var ride = AddRideSave(scene);
			scene.Save.Start();
			var (boat, player, _) = NewBoat(carriers, scene, ride);
			boat.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			// Activating the boat without boarding leaves the key empty.
			Assert.Equal(string.Empty, ride.CarrierKey);

			boat.GetComponent<CarrierInteractable>().Boarding();
			PlayerLoop.RunFrames(1);
			// Read back from the current slot, so boarding reached the stored data and not only
			// the in-memory value.
			Assert.Equal("boat", ride.ReadData(scene.Save.CurrentSlot).C);

			// A landing spot at the origin, facing down, that unloads every passenger of the boat.
			carriers.NewSpot(carriers.NewObject("Ground"), Vector2.zero, Direction2D.Down, player).DisembarkAll(boat);
			PlayerLoop.RunFrames(1);
			Assert.Equal(string.Empty, ride.ReadData(scene.Save.CurrentSlot).C);
		}

		[Fact]
		public void ASavedRideInThisSceneBringsTheBoatAndItsPassengersBack()
		{
			using var scene = new PlayerPositionScene();
			using var carriers = new CarrierScene();
			var ride = AddRideSave(scene);
			scene.Save.Start();
			// Saved with this scene's own tag, which is the case that restores the ride.
			scene.Position.UpdatePlayerPosition(new Vector2(4f, 5f), PlayerPositionScene.SceneTag);
			ride.SetCarrier("boat");
			var (boat, player, spawner) = NewBoat(carriers, scene, ride);

			boat.gameObject.SetActive(true);
			PlayerLoop.RunFrames(2);

			// The boat takes the saved 2D position (4, 5), with z left at 0.
			Assert.Equal(new Vector3(4f, 5f, 0f), boat.transform.position);
			Assert.Same(boat, player.CurrentCarrier);
			Assert.Equal("boat", ride.CarrierKey);
		}

		[Fact]
		public void ARideSavedInAnotherSceneIsForgottenAndThePlayerGoesToASafeSpawnPoint()
		{
			using var scene = new PlayerPositionScene();
			using var carriers = new CarrierScene();
			var ride = AddRideSave(scene);
			scene.Save.Start();
			// A different scene tag, so the saved ride does not belong to this scene.
			scene.Position.UpdatePlayerPosition(new Vector2(4f, 5f), "forest");
			ride.SetCarrier("boat");
			var (boat, player, _) = NewBoat(carriers, scene, ride);
			var safe = ScriptableObject.CreateInstance<SpawnPoint>();
			// Marked as the initial spawn point; the restorer uses it when it drops the ride.
			SerializedFields.Set(safe, "_isInitial", true);
			// Created inactive so its fields are set before it starts.
			var spawnPoint = carriers.NewObject("Spawn", active: false).AddComponent<PlayerSpawnPoint>();
			SerializedFields.Set(spawnPoint, "_spawnPoint", safe);
			spawnPoint.Player = player.gameObject;
			spawnPoint.transform.position = new Vector3(-3f, 1f, 0f);
			spawnPoint.gameObject.SetActive(true);

			boat.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);

			Assert.Null(player.CurrentCarrier);
			Assert.Equal(new Vector3(-3f, 1f, 0f), player.transform.position);
			// The dropped ride is also cleared in the stored slot.
			Assert.Equal(string.Empty, ride.ReadData(scene.Save.CurrentSlot).C);
		}

		[Fact]
		public void TheBoardingSoundPlaysForThePlayerOnly()
		{
			using var carriers = new CarrierScene();
			// Registers the clip under the key that the sound's asset reference uses.
			Addressables.Register("board052", AudioClip.Create("board052", 4410, 1, 44100, false));
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio("board052"));
			var friend = carriers.NewCharacter("Friend", 1, isPlayer: false);
			var player = carriers.NewCharacter("Player", 0, isPlayer: true);
			var boat = carriers.NewCarrier("boat");
			var source = boat.gameObject.AddComponent<AudioSource>();
			SerializedFields.Set(boat.gameObject.AddComponent<PlayerCarrierSoundHandler>(), "_embarkSound", sound);
			var friendBoards = carriers.AddInteractable(boat, 0f, friend);
			boat.gameObject.SetActive(true);

			friendBoards.Boarding();
			PlayerLoop.RunFrames(1);
			// A non-player boarding plays nothing.
			Assert.Empty(source.OneShots);

			boat.AddPassenger(player);
			PlayerLoop.RunFrames(1);
			Assert.Equal("board052", Assert.Single(source.OneShots).name);

			carriers.NewSpot(carriers.NewObject("Ground"), Vector2.zero, Direction2D.Down, player).DisembarkAll(boat);
			PlayerLoop.RunFrames(1);
			// Getting off plays a second one-shot, so the count goes from one to two.
			Assert.Equal(2, source.OneShots.Count);
		}
	}
}
