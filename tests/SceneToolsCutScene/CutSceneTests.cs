/*
 * Tests that drive the cut-scene flow from end to end on a CutSceneScene fixture. The scene loader
 * writes the loaded scene's tag into the save, the container on the cut-scene root finds the cut
 * scene for that tag, a preloader loads the next scene in the background, and the seen-cut-scene
 * save decides whether a show-once cut scene is skipped. Each test starts the save scene first so
 * save data can be read and written. It then runs the player loop frame by frame to see what each
 * load does.
 */
using System.Collections.Generic;
using SceneTools;
using SceneTools.CutScene;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.SceneToolsCutScene
{
	public class CutSceneTests
	{
		[Fact]
		public void LoadingTheCutSceneSceneGivesItsCutSceneToTheContainer()
		{
			using var scene = new CutSceneScene();
			scene.Save.Start();
			CutSceneDataContainer container = null;
			// The container exists only once the intro scene loads and runs this build, so it
			// stays null until then.
			scene.OnIntroLoaded(() => container = scene.NewCutSceneRoot());

			// Loading by path writes the scene tag into the save at once, as the next two asserts
			// show, while the scene becomes active only after a frame.
			scene.Loader.LoadScene(scene.Intro.ScenePath);
			Assert.Equal("intro", scene.SceneTag.SceneTag);
			Assert.Equal("intro", scene.SceneTag.ReadData(scene.Save.CurrentSlot).Scene);
			PlayerLoop.RunFrames(1);
			Assert.Equal(scene.Intro.ScenePath, SceneManager.GetActiveScene().path);
			// The container waits by default, so one frame after activation it has not found its
			// cut scene yet; it has by the next frame.
			Assert.Null(container.CutScene.Value);
			PlayerLoop.RunFrames(1);

			Assert.Same(scene.Intro, container.CutScene.Value);
			Assert.Equal("Long ago, in a small town...", scene.Intro.Text);
			Assert.Same(scene.Town, scene.Intro.NextScene);
			Assert.Equal(2, scene.Intro.SpawnPointValue);
		}

		[Fact]
		public void WithoutWaitingTheContainerReadsTheSavedTagAtStartAndAnotherSceneGivesNull()
		{
			using var scene = new CutSceneScene();
			scene.Save.Start();
			// Load writes the tag into the save without any scene load, so a container that does
			// not wait reads it on its first frame.
			scene.SceneTag.Load(new SerializableSceneTagSaveData { Scene = "intro" });
			var container = scene.NewCutSceneRoot(false);
			PlayerLoop.RunFrames(1);
			Assert.Same(scene.Intro, container.CutScene.Value);

			// "forest" names a plain scene in the list and "nowhere" names none; both containers
			// built after these loads end up with a null cut scene.
			scene.SceneTag.Load(new SerializableSceneTagSaveData { Scene = "forest" });
			var inForest = scene.NewCutSceneRoot(false);
			scene.SceneTag.Load(new SerializableSceneTagSaveData { Scene = "nowhere" });
			var nowhere = scene.NewCutSceneRoot(false);
			PlayerLoop.RunFrames(1);
			Assert.Null(inForest.CutScene.Value);
			Assert.Null(nowhere.CutScene.Value);
		}

		[Fact]
		public void TheNextSceneIsPreloadedAndShownOnlyWhenTheLoaderGoesThere()
		{
			using var scene = new CutSceneScene();
			scene.Save.Start();
			scene.OnIntroLoaded(() => scene.NewCutSceneRoot());
			scene.Loader.LoadScene(scene.Intro.ScenePath);
			// Ten frames give the preloader time to start on the town while the intro stays active
			// and the town's build code has not run.
			PlayerLoop.RunFrames(10);

			// The town is loading in the background, not shown.
			Assert.Equal(scene.Intro.ScenePath, SceneManager.GetActiveScene().path);
			Assert.Equal(0, scene.BuiltCount(scene.Town.name));

			var loaded = new List<string>();
			// Subscribed only now, so only the loader's town load is recorded.
			scene.Loader.OnSceneLoaded.Subscribe(loaded.Add);
			scene.Loader.LoadScene(scene.Town.ScenePath);
			PlayerLoop.RunFrames(1);
			Assert.Equal(scene.Town.ScenePath, SceneManager.GetActiveScene().path);
			Assert.Equal(1, scene.BuiltCount(scene.Town.name));
			Assert.Equal("town", scene.SceneTag.SceneTag);
			PlayerLoop.RunFrames(1);
			// OnSceneLoaded reports the town's path one frame after it became active.
			Assert.Equal(new[] { scene.Town.ScenePath }, loaded);
			// Still one build after another frame, so the background preload and the loader's load
			// did not build the town twice.
			Assert.Equal(1, scene.BuiltCount(scene.Town.name));
		}

		[Fact]
		public void MarkingACutSceneSeenSavesItsTagOnceAndTellsBeforeItCounts()
		{
			string dataPath;
			using (var scene = new CutSceneScene())
			{
				dataPath = scene.Save.DataPath;
				scene.Save.Start();
				var told = new List<(string tag, bool seenYet)>();
				// The handler checks HasBeenSeen while it is being told, so a recorded false shows
				// the event fires before the tag is stored.
				scene.Seen.OnCutSceneSeen.Subscribe(tag => told.Add((tag, scene.Seen.HasBeenSeen(scene.Intro))));
				Assert.False(scene.Seen.HasBeenSeen(scene.Intro));

				// Marking twice records one tag and raises one event, and marking null adds
				// nothing.
				scene.Seen.MarkAsSeen(scene.Intro);
				scene.Seen.MarkAsSeen(scene.Intro);
				scene.Seen.MarkAsSeen(null);

				Assert.Equal(new[] { ("intro", false) }, told);
				Assert.True(scene.Seen.HasBeenSeen(scene.Intro));
				// The seen tags are written to the save file under the key "S".
				Assert.Contains("\"S\":[\"intro\"]", scene.SeenJson);
			}

			// The next start of the game reads the seen tags back.
			using (var next = new CutSceneScene(dataPath))
			{
				// A second fixture on the same data path reads the file the first one wrote.
				next.Save.Start();
				Assert.Equal(new[] { "intro" }, next.Seen.CutSceneTags);
				Assert.True(next.Seen.HasBeenSeen(next.Intro));
			}
		}

		[Fact]
		public void ASeenShowOnceCutSceneIsPassedOverToItsNextScene()
		{
			using var scene = new CutSceneScene();
			scene.Save.Start();
			// The skip flag turns true only after the intro is marked seen, with its display-once
			// setting left as built.
			Assert.False(scene.Intro.SkipAndGoDirectlyToNextScene);
			scene.Seen.MarkAsSeen(scene.Intro);
			Assert.True(scene.Intro.SkipAndGoDirectlyToNextScene);

			scene.Loader.LoadScene(scene.Intro.ScenePath);
			PlayerLoop.RunFrames(1);

			// The loader passes over the intro: its build code never runs, and the town and its
			// tag are loaded in its place.
			Assert.Equal(0, scene.BuiltCount(scene.Intro.name));
			Assert.Equal(scene.Town.ScenePath, SceneManager.GetActiveScene().path);
			Assert.Equal("town", scene.SceneTag.SceneTag);
		}

		[Fact]
		public void ACutSceneShownEveryTimeIsNotPassedOverOnceSeen()
		{
			using var scene = new CutSceneScene();
			scene.Save.Start();
			// With display-once off, the cut scene is still played after it has been marked seen.
			SerializedFields.Set(scene.Intro, "_displayOnlyOnce", false);
			scene.Seen.MarkAsSeen(scene.Intro);

			Assert.False(scene.Intro.SkipAndGoDirectlyToNextScene);
			scene.Loader.LoadScene(scene.Intro.ScenePath);
			PlayerLoop.RunFrames(1);
			Assert.Equal(1, scene.BuiltCount(scene.Intro.name));
		}
	}
}
