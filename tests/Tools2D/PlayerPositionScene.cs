using System;
using SaveSystem;
using SceneTools;
using Tests.SaveSystem;
using Tools;
using Tools2D;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests.Tools2D
{
	/// <summary>
	/// The save scene with the player-position save among its assets, the scene list that names the
	/// current scene "village", and a player built inactive so its fields are set before Awake.
	/// </summary>
	internal sealed class PlayerPositionScene : IDisposable
	{
		public const string SceneTag = "village";

		public readonly SaveScene Save;
		public readonly PlayerPositionSavedDataHolder Position;
		public readonly GameSceneList Scenes;
		public readonly SpawnPointVariable SpawnPoint;
		public GameObject Player { get; private set; }
		public PlayerPositionSaver Saver { get; private set; }

		public PlayerPositionScene()
		{
			Save = new SaveScene();
			Position = SaveScene.NewSaveData<PlayerPositionSavedDataHolder>("position", 3, null);
			Save.List.SetValue(new BasicSaveData[] { Save.Duration, Save.Name, Save.Sessions, Save.PlayerId, Position });
			Scenes = ScriptableObject.CreateInstance<GameSceneList>();
			SerializedFields.Set(Scenes, "_scenes", new[]
			{
				new GameSceneList.GameScene { Path = "Assets/Scenes/Other.unity", Tag = "forest" },
				new GameSceneList.GameScene { Path = SceneManager.GetActiveScene().path, Tag = SceneTag },
			});
			SpawnPoint = ScriptableObject.CreateInstance<SpawnPointVariable>();
		}

		/// <summary>The player object, inactive, with its position saver; activate it to wake it.</summary>
		public GameObject NewPlayer(bool autoSave = true)
		{
			Player = Save.NewObject("Player", active: false);
			Player.tag = "Player";
			Saver = Player.AddComponent<PlayerPositionSaver>();
			SerializedFields.Set(Saver, "_playerData", Position);
			SerializedFields.Set(Saver, "_gameSceneList", Scenes);
			SerializedFields.Set(Saver, "_autoSave", autoSave);
			return Player;
		}

		public PlayerSpawnerFromSavedData AddSpawner()
		{
			var spawner = Player.AddComponent<PlayerSpawnerFromSavedData>();
			SerializedFields.Set(spawner, "_sceneList", Scenes);
			SerializedFields.Set(spawner, "_playerSavedData", Position);
			SerializedFields.Set(spawner, "_spawnPointVariable", SpawnPoint);
			return spawner;
		}

		public SerializablePlayerPositionSavedData OnDisk() => Position.ReadData(Save.CurrentSlot);

		public void Dispose() => Save.Dispose();
	}
}
