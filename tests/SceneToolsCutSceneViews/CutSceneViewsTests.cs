/*
 * Tests the cut-scene views on top of the CutSceneScene fixture. The screen holds a music player,
 * paged text typed by a TextTyper, a CutSceneView that feeds the typer and the teleporter, and a
 * continue button that marks the cut scene seen and loads the next scene. EnterCutScene loads the
 * intro through the scene loader and builds the screen when it loads. It then runs two frames so
 * the waiting container has found its cut scene before a test looks. The tests cover typing,
 * marking as seen and moving to the town, music loading and release, retyping on a language
 * change, and a click outside any cut scene.
 */
using System.Collections.Generic;
using AudioTools;
using Localization;
using SceneTools;
using SceneTools.CutScene;
using SceneTools.CutScene.Views;
using Tests.AudioTools;
using Tests.Localization;
using Tests.SceneToolsCutScene;
using Tests.TextTools;
using TextTools;
using Tools;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.SceneToolsCutSceneViews
{
	public class CutSceneViewsTests
	{
		/// <summary>
		/// What the cut-scene scene holds: the container with its music player, the text with its typer and
		/// the view, and the continue button that marks the cut scene seen, beside the teleporter it drives.
		/// </summary>
		private sealed class CutSceneScreen
		{
			public CutSceneDataContainer Container;
			public TextMeshProUGUI Text;
			public TextTyper Typer;
			public SceneTeleporter Teleporter;
			public Button Continue;
		}

		/// <summary>
		/// Everything is placed under the container's root, so the music player, text and view
		/// share the cut-scene hierarchy. The seen button sits on the teleporter's object, and the
		/// Button is read back from that object rather than added here.
		/// </summary>
		private static CutSceneScreen BuildScreen(CutSceneScene scene)
		{
			var screen = new CutSceneScreen();
			screen.Container = scene.NewCutSceneRoot();
			var root = screen.Container.gameObject;
			root.AddComponent<CutSceneMusicPlayer>();
			screen.Text = TextScene.PagedText("CutSceneText");
			((RectTransform)screen.Text.transform).sizeDelta = new Vector2(1200f, 45f);
			screen.Text.transform.SetParent(root.transform, false);
			screen.Typer = screen.Text.gameObject.AddComponent<TextTyper>();
			var teleporterObject = new GameObject("Continue");
			teleporterObject.transform.SetParent(root.transform, false);
			screen.Teleporter = teleporterObject.AddComponent<SceneTeleporter>();
			var view = screen.Text.gameObject.AddComponent<CutSceneView>();
			SerializedFields.Set(view, "_typer", screen.Typer);
			SerializedFields.Set(view, "_sceneTeleporter", screen.Teleporter);
			// The seen button is given the seen-cut-scene save, so a click can record the current
			// cut scene's tag.
			var seenButton = teleporterObject.AddComponent<MarkCutSceneAsSeenButton>();
			SerializedFields.Set(seenButton, "_cutScenes", scene.Seen);
			screen.Continue = teleporterObject.GetComponent<Button>();
			// The teleport is the continue button's other listener, as the scene wires it.
			screen.Continue.onClick.AddListener(screen.Teleporter.LoadScene);
			return screen;
		}

		private static CutSceneScreen EnterCutScene(CutSceneScene scene)
		{
			scene.Save.Start();
			CutSceneScreen screen = null;
			scene.OnIntroLoaded(() => screen = BuildScreen(scene));
			scene.Loader.LoadScene(scene.Intro.ScenePath);
			// Two frames: one for the intro to become active and one for the waiting container to
			// find the cut scene.
			PlayerLoop.RunFrames(2);
			return screen;
		}

		[Fact]
		public void TheCutSceneTextIsTypedAndContinueMarksItSeenAndGoesToTheNextScene()
		{
			using var scene = new CutSceneScene();
			using var music = new MusicScene();
			var screen = EnterCutScene(scene);

			Assert.Equal("Long ago, in a small town...", screen.Typer.TextProperty.Value);
			// Typing begins at once with the cut scene's text. RunFramesUntil reports whether
			// typing ended, and the shown characters come back without their spaces.
			Assert.True(screen.Typer.IsTyping);
			Assert.True(TextScene.RunFramesUntil(() => !screen.Typer.IsTyping));
			Assert.Equal("Longago,inasmalltown...", TextScene.Shown(screen.Text));

			// Invoking the click runs both listeners: the seen button marks the intro, and the
			// teleporter loads the intro's next scene, the town.
			screen.Continue.onClick.Invoke();
			PlayerLoop.RunFrames(1);

			Assert.True(scene.Seen.HasBeenSeen(scene.Intro));
			Assert.Contains("\"S\":[\"intro\"]", scene.SeenJson);
			Assert.Equal(scene.Town.ScenePath, SceneManager.GetActiveScene().path);
			Assert.Equal("town", scene.SceneTag.SceneTag);

			// Seen once, the cut scene is passed over the next time the player goes through it.
			scene.Loader.LoadScene(scene.Intro.ScenePath);
			PlayerLoop.RunFrames(1);
			// The intro's build count stays at one while the town is built a second time, so the
			// second visit skipped the intro.
			Assert.Equal(1, scene.BuiltCount(scene.Intro.name));
			Assert.Equal(2, scene.BuiltCount(scene.Town.name));
		}

		[Fact]
		public void TheCutSceneMusicPlaysAndIsReleasedWithTheScene()
		{
			using var scene = new CutSceneScene();
			using var music = new MusicScene();
			// NewMusic gives an asset reference and the clip it loads under that key.
			var (reference, clip) = music.NewMusic("intro015");
			SerializedFields.Set(scene.Intro, "_musicRef", reference);
			var screen = EnterCutScene(scene);
			// Two more frames let the music player load the cut scene's music reference and start
			// playing it.
			PlayerLoop.RunFrames(2);

			Assert.Same(reference, music.Player.GetCurrentMusic());
			Assert.Same(clip, music.Source.clip);
			Assert.True(music.Source.isPlaying);
			// The reference's Asset is set while the music is loaded, and it is null again once
			// the continue click has left the scene.
			Assert.NotNull(reference.Asset);

			screen.Continue.onClick.Invoke();
			PlayerLoop.RunFrames(1);
			Assert.Null(reference.Asset);
		}

		[Fact]
		public void ALanguageChangeRetypesTheCutSceneText()
		{
			using var localization = new LocalizationScene("en-US");
			// The game keeps its localization manager from scene to scene.
			Object.DontDestroyOnLoad(localization.Start().gameObject);
			using var scene = new CutSceneScene();
			// A text keyed into the localization dictionary, so the typed text follows the current
			// language.
			SerializedFields.Set(scene.Intro, "_text", new GameText("Basic/Name", localization.Dictionary));
			var screen = EnterCutScene(scene);
			Assert.Equal("Name", screen.Typer.TextProperty.Value);

			// After a language change the text is retyped within two frames, and switching back
			// brings the English text back.
			LanguageOptions.Instance.Language.Value = "fr";
			PlayerLoop.RunFrames(2);

			Assert.Equal("Nom", screen.Typer.TextProperty.Value);
			LanguageOptions.Instance.Language.Value = "en";
			PlayerLoop.RunFrames(2);
			Assert.Equal("Name", screen.Typer.TextProperty.Value);
		}

		[Fact]
		public void ContinueBeforeAnyCutSceneMarksNothing()
		{
			using var scene = new CutSceneScene();
			scene.Save.Start();
			// The tag names a scene that is not a cut scene, so the container finds no cut scene.
			scene.SceneTag.Load(new SerializableSceneTagSaveData { Scene = "forest" });
			var screen = BuildScreen(scene);
			PlayerLoop.RunFrames(1);

			var seen = new List<string>();
			scene.Seen.OnCutSceneSeen.Subscribe(seen.Add);
			// Outside a cut scene the button has no teleport to drive.
			screen.Continue.onClick.RemoveListener(screen.Teleporter.LoadScene);
			// With no cut scene, the click records no tag and raises no event.
			screen.Continue.onClick.Invoke();

			Assert.Empty(seen);
			Assert.Empty(scene.Seen.CutSceneTags);
		}
	}
}
