/*
 * Plays the Kinoko introduction scene twice through the game's scene loader and lesson manager,
 * with analytics recorded. The first run loads the scene normally and checks its logged events,
 * its first voice clip and its next-step button, and that the town loads only after a delay. The
 * second run comes after the dictionary feature is unlocked and replays the scene as a scene
 * lesson over the town, which skips the flagged steps, closes the scene at its end and logs
 * nothing. Scene names carry a fresh GUID so the registered scenes belong to this run alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureUnlock;
using Main;
using SceneTools;
using Tests.Analytics;
using Tools;
using UIFlow;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.CYRENO.Lessons
{
	public class IntroductionTests
	{
		private static SceneReferenceHolder Scene(string tag, string name)
		{
			var scene = ScriptableObject.CreateInstance<SceneReferenceHolder>();
			SerializedFields.Set(scene, "_tag", tag);
			// The path is built from the name, e.g. "Kinoko081-<id>" gives
			// "Assets/Scenes/Kinoko081-<id>.unity".
			SerializedFields.Set(scene, "_path", "Assets/Scenes/" + name + ".unity");
			return scene;
		}

		[Fact]
		public void TheKinokoIntroductionPlaysItsStepsThenGoesToTheTownOrClosesWhenReplayedAsASceneLesson()
		{
			string id = Guid.NewGuid().ToString("N");
			var analytics = RecordingAnalyticsPlatform.Install();
			var (intro, town) = (Scene("kinoko", "Kinoko081-" + id), Scene("town", "Town081-" + id));
			var dictionary = ScriptableObject.CreateInstance<FeatureData>();
			SerializedFields.Set(dictionary, "_key", "dictionary");
			var features = ScriptableObject.CreateInstance<FeaturesSavedDataHolder>();
			var voice = AudioClip.Create("hello", 1, 1, 44100, false);
			// Steps 1 and 2 are skipped in a replay; only step 0 has a voice clip.
			var steps = new[] { false, true, true, false }.Select((skip, i) => new IntroductionData.Step
				{ Text = GameText.FromText("Step " + i), SkipInReplay = skip, VoiceClip = i == 0 ? voice : null }).ToList();
			var data = ScriptableObject.CreateInstance<IntroductionData>();
			foreach (var (field, value) in new (string, object)[] { ("_introductionScene", intro), ("_nextScene", town), ("_spawnPointIndex", 2), ("_steps", steps) })
				SerializedFields.Set(data, field, value);
			var list = ScriptableObject.CreateInstance<GameSceneList>();
			SerializedFields.Set(list, "_scenes", new[] { intro, town });
			var sceneTag = ScriptableObject.CreateInstance<SceneTagSaveData>();
			// The loader gets the scene list holding both references and the save that records the
			// current scene tag.
			var loader = MonoSingleton<SceneLoader>.Instance;
			SerializedFields.Set(loader, "_sceneList", list);
			SerializedFields.Set(loader, "_sceneTagSaveData", sceneTag);

			// What the introduction scene holds: its data, starter, next-scene loader and teleporter, logger, voice and next button.
			Button next = null;
			AudioSource voiceSource = null;
			int towns = 0;
			// Loading the town only counts, so the test can see when and how often it happens.
			SceneManager.RegisterScene("Town081-" + id, () => towns++);
			// Builds the introduction scene each time it loads; the root stays inactive until
			// every field is set.
			SceneManager.RegisterScene("Kinoko081-" + id, () =>
			{
				var root = new GameObject("Introduction");
				root.SetActive(false);
				var container = root.AddComponent<IntroductionDataContainer>();
				foreach (var (field, value) in new (string, object)[] { ("_introductionData", data), ("_dictionaryFeature", dictionary), ("_featureSavedData", features) })
					SerializedFields.Set(container, field, value);
				root.AddComponent<IntroductionStarter>();
				SerializedFields.Set(root.AddComponent<IntroductionNextSceneLoader>(), "_introductionData", data);
				root.AddComponent<KinokoIntroductionLogger>();
				voiceSource = root.AddComponent<AudioSource>();
				root.AddComponent<IntroductionStepVoiceHandler>();
				var button = new GameObject("Next");
				button.transform.SetParent(root.transform);
				// The Button that the test's clicks are sent to.
				next = button.AddComponent<IntroductionGoToNextStepButton>().GetComponent<Button>();
				root.SetActive(true);
			});

			loader.LoadScene(intro.Path);
			PlayerLoop.RunFrames(3);
			// Loading the scene logs step 0 and then start, and plays step 0's voice as a
			// one-shot.
			Assert.Equal(new[] { "step_0", "start" }, analytics.Events.Select(e => e.Value));
			Assert.Equal(new[] { voice }, voiceSource.OneShots);
			// Four clicks pass steps 1 to 3 and finish the introduction.
			for (int i = 0; i < 4; i++)
				LessonScene.Click(next, 1);
			Assert.Equal(new[] { "step_0", "start", "step_1", "step_2", "step_3", "finish" }, analytics.Events.Select(e => e.Value));
			Assert.Equal(0, towns);
			// The town is not loaded right after the last step; after 62 more frames it has loaded
			// once and the saved tag is "town".
			PlayerLoop.RunFrames(62);
			Assert.Equal(1, towns);
			Assert.Equal("town", sceneTag.SceneTag);

			// Replayed once the dictionary is open: a scene lesson opens it over the town, its skipped steps are passed
			// over, and its end closes it; replays are not logged.
			features.UnlockFeature(dictionary, false);
			analytics.Events.Clear();
			var music = Prefabs.Create("GameMusicPlayer");
			music.AddComponent<AudioSource>();
			music.AddComponent<global::AudioTools.GameMusicPlayer>();
			// A music player prefab is registered as a resource singleton before the lesson
			// manager starts.
			Resources.Register("Singletons/GameMusicPlayer", music);
			var manager = new GameObject("LessonManager");
			manager.SetActive(false);
			SerializedFields.Set(manager.AddComponent<ScreenFactory>(), "_screenPrefabs", new UIScreenDisplayer[0]);
			manager.AddComponent<LessonManager>();
			manager.SetActive(true);
			var replay = LessonPlayerTests.Lesson<SceneRelatedLessonData>("kinoko", ("_scene", intro));
			Singleton<LessonManager>.Instance.StartLesson(replay);
			PlayerLoop.RunFrames(4);
			Assert.Equal(2, SceneManager.sceneCount);
			var container = UnityEngine.Object.FindFirstObjectByType<IntroductionDataContainer>();
			Assert.Equal((0, true), (container.CurrentStepIndex, container.IsReplay));
			LessonScene.Click(next, 1);
			// One click moves from step 0 to step 3, passing over the two skipped steps.
			Assert.Equal(3, container.CurrentStepIndex);
			LessonScene.Click(next, 3);
			// Finishing the replay unloads the introduction and leaves the town loaded once, not
			// reloaded.
			Assert.Null(UnityEngine.Object.FindFirstObjectByType<IntroductionDataContainer>());
			Assert.Equal(1, SceneManager.sceneCount);
			Assert.Equal(1, towns);
			Assert.Empty(analytics.Events);
			// Loading Main resets the scene state for later tests.
			SceneManager.LoadScene("Main");
		}
	}
}
