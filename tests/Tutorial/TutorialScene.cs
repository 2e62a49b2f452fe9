using System;
using System.Collections.Generic;
using Tests.SaveSystem;
using Tests.Tools;
using Tools;
using Tutorial;
using UnityEngine;

namespace Tests.Tutorial
{
	/// <summary>
	/// What the tutorial assets hold: the TutorialManager prefab at its Resources path (made on first
	/// use, as SingletonFromAsset does), its save of finished tutorials over a folder of its own,
	/// tutorial assets and their steps. The manager lives across tests as in a game session: a test
	/// ends by finishing what it left running.
	/// </summary>
	internal sealed class TutorialScene : IDisposable
	{
		public readonly TempDataFolder Folder = new TempDataFolder();
		public readonly TutorialsSavedDataHolder Saved;
		private readonly List<GameObject> _objects = new List<GameObject>();

		public TutorialScene()
		{
			if (Resources.Load("Singletons/TutorialManager") == null)
			{
				var prefab = Prefabs.Create("TutorialManager");
				prefab.AddComponent<TutorialManager>();
				Resources.Register("Singletons/TutorialManager", prefab);
			}
			// The save files go to this folder, as the save manager sets them up for a player.
			SaveStorage.SetCurrent(new FileSystemSaveStorage());
			Saved = NewSavedData();
			SerializedFields.Set(Manager, "_tutorialSavedData", Saved);
		}

		public TutorialManager Manager => TutorialManager.Instance;

		/// <summary>The save of finished tutorials, loaded from this scene's folder.</summary>
		public TutorialsSavedDataHolder NewSavedData()
		{
			var saved = SaveScene.NewSaveData<TutorialsSavedDataHolder>("tutorials", 0, new SerializableTutorialsSavedData());
			saved.Load("slot");
			return saved;
		}

		public static StringDataHolder Key(string value)
		{
			var key = ScriptableObject.CreateInstance<StringDataHolder>();
			SerializedFields.Set(key, "_value", value);
			return key;
		}

		public static TutorialStep Step(string text, StringDataHolder button = null, TutorialStep.Position box = TutorialStep.Position.Lower, float delaySec = 0f)
		{
			var step = new TutorialStep();
			SerializedFields.Set(step, "_text", GameText.FromText(text));
			SerializedFields.Set(step, "_buttonKey", button ?? Key(null));
			SerializedFields.Set(step, "_dialogueBoxPosition", box);
			SerializedFields.Set(step, "_delaySec", delaySec);
			return step;
		}

		public static TutorialData Tutorial(string key, params TutorialStep[] steps)
		{
			var tutorial = ScriptableObject.CreateInstance<TutorialData>();
			SerializedFields.Set(tutorial, "_key", key);
			SerializedFields.Set(tutorial, "_steps", steps);
			return tutorial;
		}

		public GameObject NewObject(string name, bool active = true)
		{
			var gameObject = new GameObject(name, typeof(RectTransform));
			gameObject.SetActive(active);
			_objects.Add(gameObject);
			return gameObject;
		}

		public void Track(GameObject gameObject) => _objects.Add(gameObject);

		public static Component AddPartComponent(GameObject gameObject, string typeName) =>
			gameObject.AddComponent(typeof(TutorialManager).Assembly.GetType(typeName, true));

		public void Dispose()
		{
			if (Manager.CurrentTutorial.Value != null)
				Manager.FinishTutorial(Manager.CurrentTutorial.Value);
			foreach (var gameObject in _objects)
				UnityEngine.Object.Destroy(gameObject);
			PlayerLoop.RunFrames(1);
			// The options are process-wide: back to their defaults before the folder goes.
			TutorialOptions.Instance.Enable.Value = true;
			global::TextTools.TextSpeedOptions.Instance.TextSpeed.Value = (int)global::TextTools.TextSpeedOptions.Speed.Medium;
			SaveStorage.ResetToDefault();
			Folder.Dispose();
		}
	}
}
