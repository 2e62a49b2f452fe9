/*
 * Checks the player-position save in a PlayerPositionScene. PlayerPositionSaver writes the
 * position and scene tag while the player moves, or when it goes. PlayerSpawnerFromSavedData puts
 * the player back from the save or at a spawn point. The holder also edits a slot's data directly.
 * Every test but SpawnerWaitsForTheSaveToBeLoaded calls Save.Start before the player wakes.
 */
using Tests.Tools2DDirection;
using Tools2D;
using Tools2D.Direction;
using Tools2D.Extensions;
using UnityEngine;
using Xunit;

namespace Tests.Tools2D
{
	public class PlayerPositionTests
	{
		[Fact]
		public void SaverWritesThePlayersPositionAndSceneWhileItMoves()
		{
			using var scene = new PlayerPositionScene();
			scene.Save.Start();
			var player = scene.NewPlayer(autoSave: true);
			player.transform.position = new Vector3(2f, 3f, 0f);
			player.SetActive(true);
			// Saves are a second apart, counted from the start of play; then the player stands still.
			PlayerLoop.RunFrames(62);

			// 62 frames is just over two seconds. The saved record holds X, Y and the scene tag S.
			var saved = scene.OnDisk();
			Assert.Equal(2f, saved.X);
			Assert.Equal(3f, saved.Y);
			Assert.Equal(PlayerPositionScene.SceneTag, saved.S);

			// Walking: the first step is written at once, the next ones a second later.
			for (int i = 0; i < 10; i++)
			{
				// The player moves through x = 10 to 19, yet the disk still holds 10, the first
				// step, because later steps wait a second.
				player.transform.position = new Vector3(10f + i, -1f, 0f);
				PlayerLoop.RunFrames(1);
			}
			Assert.Equal(10f, scene.OnDisk().X);
			for (int i = 10; i < 40; i++)
			{
				player.transform.position = new Vector3(10f + i, -1f, 0f);
				PlayerLoop.RunFrames(1);
			}
			// At the last step x = 49, and 30 frames (one second) after the write at x = 10
			// another write lands near x = 40. The range allows for frame timing.
			Assert.InRange(scene.OnDisk().X, 39f, 49f);
			Assert.Equal(-1f, scene.OnDisk().Y);
		}

		[Fact]
		public void WithoutAutoSaveTheLastMoveIsWrittenWhenThePlayerGoes()
		{
			using var scene = new PlayerPositionScene();
			scene.Save.Start();
			var player = scene.NewPlayer(autoSave: false);
			player.transform.position = new Vector3(1f, 1f, 0f);
			player.SetActive(true);
			// Without auto-save, the move updates PlayerWordPosition in memory but nothing reaches
			// the disk.
			PlayerLoop.RunFrames(62);
			player.transform.position = new Vector3(3f, 3f, 0f);
			PlayerLoop.RunFrames(1);
			Assert.Equal(new Vector2(3f, 3f), scene.Position.PlayerWordPosition);
			Assert.Null(scene.OnDisk());

			player.transform.position = new Vector3(4f, 6f, 0f);
			PlayerLoop.RunFrames(1);
			// Deactivating the player writes the last position, (4, 6).
			player.SetActive(false);

			Assert.Equal(4f, scene.OnDisk().X);
			Assert.Equal(6f, scene.OnDisk().Y);
		}

		[Fact]
		public void SpawnerPutsThePlayerBackWhereTheSaveHasItInThisScene()
		{
			using var scene = new PlayerPositionScene();
			scene.Save.Start();
			// The save has the player at (−3, 8) in this scene. The spawner moves it there on the
			// first frame, whatever its start position.
			scene.Position.UpdatePlayerPosition(new Vector2(-3f, 8f), PlayerPositionScene.SceneTag);
			var player = scene.NewPlayer();
			scene.AddSpawner();
			player.SetActive(true);

			PlayerLoop.RunFrames(1);

			Assert.Equal(new Vector3(-3f, 8f, 0f), player.transform.position);
		}

		[Fact]
		public void SaveOfAnotherSceneSendsThePlayerToTheSafeSpawnPoint()
		{
			using var scene = new PlayerPositionScene();
			using var walker = new DirectionScene(Direction2D.Down);
			scene.Save.Start();
			// The save is in "forest", not this scene, so the spawner uses the initial spawn
			// point, number 1, at (9, 9) facing right.
			scene.Position.UpdatePlayerPosition(new Vector2(-3f, 8f), "forest");
			DirectionJobsTests.NewSpawnPoint(walker, scene.SpawnPoint, 1, new Vector3(9f, 9f, 0f), Direction2D.Right, initial: true);
			var player = scene.NewPlayer();
			player.AddComponent<DirectionDataContainer>();
			scene.AddSpawner();
			player.SetActive(true);

			PlayerLoop.RunFrames(1);

			Assert.Equal(new Vector3(9f, 9f, 0f), player.transform.position);
			Assert.Equal(Direction2D.Right, player.GetComponent<DirectionDataContainer>().CurrentDirection);
			// The spawn point saved the new place at once.
			Assert.Equal(9f, scene.OnDisk().X);
			Assert.Equal(PlayerPositionScene.SceneTag, scene.OnDisk().S);
		}

		[Fact]
		public void AskedSpawnPointWinsOverTheSafeOne()
		{
			using var scene = new PlayerPositionScene();
			using var walker = new DirectionScene(Direction2D.Down);
			scene.Save.Start();
			// A request for spawn point 2 wins over the initial point 1. The request is cleared
			// once used.
			scene.SpawnPoint.Set(2);
			DirectionJobsTests.NewSpawnPoint(walker, scene.SpawnPoint, 1, new Vector3(9f, 9f, 0f), Direction2D.Right, initial: true);
			DirectionJobsTests.NewSpawnPoint(walker, scene.SpawnPoint, 2, new Vector3(-5f, 0f, 0f), Direction2D.Left);
			var player = scene.NewPlayer();
			player.AddComponent<DirectionDataContainer>();
			scene.AddSpawner();
			player.SetActive(true);

			PlayerLoop.RunFrames(1);

			Assert.Equal(new Vector3(-5f, 0f, 0f), player.transform.position);
			Assert.False(scene.SpawnPoint.IsDefined());
		}

		[Fact]
		public void SpawnerWaitsForTheSaveToBeLoaded()
		{
			using var scene = new PlayerPositionScene();
			// Without Save.Start the holder is not initialized, so the player stays at (1, 2).
			var player = scene.NewPlayer();
			player.transform.position = new Vector3(1f, 2f, 0f);
			scene.AddSpawner();
			player.SetActive(true);

			PlayerLoop.RunFrames(1);

			Assert.Equal(new Vector3(1f, 2f, 0f), player.transform.position);
			Assert.False(scene.Position.IsInitialized());
		}

		[Fact]
		public void UnknownPositionAfterANewLoad()
		{
			using var scene = new PlayerPositionScene();
			scene.Save.Start();
			// After a load with no position, IsUnknow is true. Unload makes it true again and
			// empties the scene tag.
			Assert.True(scene.Position.IsUnknow());
			scene.Position.UpdatePlayerPosition(new Vector2(1f, 1f), PlayerPositionScene.SceneTag);
			Assert.False(scene.Position.IsUnknow());

			scene.Position.Unload();
			Assert.True(scene.Position.IsUnknow());
			Assert.Equal("", scene.Position.SceneTag);
		}

		[Fact]
		public void OfflineEditsChangeTheSaveOnDisk()
		{
			using var scene = new PlayerPositionScene();
			// The save's start chooses the storage the edits read and write.
			scene.Save.Start();
			// These edits name the slot directly and read and write that slot's data.
			const string slot = "slot097";

			Assert.False(scene.Position.IsPlayerInScene(slot, "village"));
			scene.Position.TeleportToSceneAndPosition(slot, "village", 3f, 4f);
			Assert.True(scene.Position.IsPlayerInScene(slot, "village"));
			Assert.False(scene.Position.IsPlayerInScene(slot, "forest"));

			// A reset naming a scene other than the saved one leaves x at 3. Naming the saved
			// scene sets X to negative infinity and keeps S.
			scene.Position.ResetPositionInLevel(slot, "forest");
			Assert.Equal(3f, scene.Position.ReadData(slot).X);
			scene.Position.ResetPositionInLevel(slot, "village");
			var data = scene.Position.ReadData(slot);
			Assert.Equal(float.NegativeInfinity, data.X);
			Assert.Equal("village", data.S);
		}

		[Fact]
		public void PositionInAListedAreaIsMovedToTheSafePlace()
		{
			using var scene = new PlayerPositionScene();
			scene.Save.Start();
			const string slot = "slot097b";
			// Areas run from (min.x, min.y) right and down to (max.x, max.y).
			var areas = new[] { (new Vector2(0f, 10f), new Vector2(10f, 0f)) };

			scene.Position.TeleportToSceneAndPosition(slot, "village", 20f, 5f);
			// The area spans x 0 to 10 and y 10 down to 0. x = 20 is outside it, so nothing moves.
			scene.Position.TeleportToOtherPositionIfNotSafeArea("village", areas, -1f, -2f, slot);
			Assert.Equal(20f, scene.Position.ReadData(slot).X);

			scene.Position.TeleportToSceneAndPosition(slot, "village", 5f, 5f);
			// (5, 5) is inside the area, but "forest" is not the saved scene, so it stays. Named
			// "village", the point moves to (−1, −2).
			scene.Position.TeleportToOtherPositionIfNotSafeArea("forest", areas, -1f, -2f, slot);
			Assert.Equal(5f, scene.Position.ReadData(slot).X);
			scene.Position.TeleportToOtherPositionIfNotSafeArea("village", areas, -1f, -2f, slot);
			Assert.Equal(-1f, scene.Position.ReadData(slot).X);
			Assert.Equal(-2f, scene.Position.ReadData(slot).Y);
		}
	}
}
