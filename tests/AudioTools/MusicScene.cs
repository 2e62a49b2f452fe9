using System;
using System.Collections.Generic;
using AudioTools;
using Tests.Tools;
using Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Tests.AudioTools
{
	/// <summary>
	/// What the project's assets hold for the music jobs: the GameMusicPlayer prefab at its Resources
	/// path and music clips behind Addressables keys; the player is made from the prefab on first use,
	/// as SingletonFromAsset does in the game.
	/// </summary>
	internal sealed class MusicScene : IDisposable
	{
		public readonly TempDataFolder Folder = new TempDataFolder();
		private readonly List<GameObject> _objects = new List<GameObject>();

		public MusicScene()
		{
			var prefab = Prefabs.Create("GameMusicPlayer");
			prefab.AddComponent<AudioSource>();
			prefab.AddComponent<GameMusicPlayer>();
			Resources.Register("Singletons/GameMusicPlayer", prefab);
		}

		public GameMusicPlayer Player => SingletonFromAsset<GameMusicPlayer>.Instance;

		public AudioSource Source => Player.GetComponent<AudioSource>();

		/// <summary>A one-minute clip behind a new Addressables key, and a reference to it.</summary>
		public (AssetReferenceAudio reference, AudioClip clip) NewMusic(string name)
		{
			var clip = AudioClip.Create(name, 44100 * 60, 2, 44100, false);
			string key = name + "-" + Guid.NewGuid().ToString("N");
			Addressables.Register(key, clip);
			return (new AssetReferenceAudio(key), clip);
		}

		public GameObject NewObject(string name)
		{
			var gameObject = new GameObject(name);
			_objects.Add(gameObject);
			return gameObject;
		}

		public void Dispose()
		{
			_objects.Add(Player.gameObject);
			foreach (var gameObject in _objects)
				UnityEngine.Object.DestroyImmediate(gameObject);
			// The options are process-wide: back to their defaults before the folder goes.
			AudioOptions.Instance.Mute.Value = false;
			AudioOptions.Instance.MusicVolume.Value = 0.22f;
			AudioOptions.Instance.SoundVolume.Value = 0.65f;
			AudioOptions.Instance.VoiceVolume.Value = 1f;
			Folder.Dispose();
		}
	}
}
