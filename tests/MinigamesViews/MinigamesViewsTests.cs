/*
 * Tests the minigame views, which are found by name in the minigame assembly and added by
 * reflection. AddView mimics a scene load: the view goes onto an inactive object and gets its
 * serialized fields, then the object's earlier active state is restored, so the view wakes with
 * its references in place. Each test builds UI objects inside a MinigameScene and runs a frame
 * where the views need to start. It then drives the shared score, life, events or save and checks
 * what the UI shows.
 */
using System;
using Minigames;
using Tests.Analytics;
using Tests.Minigames;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.MinigamesViews
{
	public class MinigamesViewsTests
	{
		/// <summary>
		/// Passing true makes GetType throw on a wrong name rather than return null.
		/// </summary>
		private static Type ViewType(string name) => typeof(MinigameEvents).Assembly.GetType("Minigames.Views." + name, true);

		/// <summary>
		/// Adds the view on an inactive object with its fields set, then activates it, as a scene
		/// loads it.
		/// </summary>
		private static Component AddView(GameObject gameObject, string name, params (string Field, object Value)[] fields)
		{
			// The earlier state is restored, not forced on, so a caller can keep the object
			// inactive and activate it later.
			bool active = gameObject.activeSelf;
			gameObject.SetActive(false);
			var view = gameObject.AddComponent(ViewType(name));
			foreach (var (field, value) in fields)
			{
				SerializedFields.Set(view, field, value);
			}
			gameObject.SetActive(active);
			return view;
		}

		private static TMP_Text NewText(MinigameScene scene, string name)
		{
			var go = scene.NewObject(name);
			return go.AddComponent<TextMeshProUGUI>();
		}

		private static Button NewButton(MinigameScene scene, string view, params (string Field, object Value)[] fields)
		{
			var go = scene.NewObject(view);
			var button = go.AddComponent<Button>();
			AddView(go, view, fields);
			return button;
		}

		private static GameObject NewSlot(MinigameScene scene, GameObject parent, out MinigameDataContainer container)
		{
			// Each slot is a child of the panel with its own data container, which the panel or
			// the test fills.
			var slot = new GameObject("Slot");
			slot.transform.SetParent(parent.transform);
			container = slot.AddComponent<MinigameDataContainer>();
			return slot;
		}

		[Fact]
		public void TheHudShowsTheScoreInItsTemplateAndTheCombo()
		{
			using var scene = new MinigameScene();
			var scoreText = NewText(scene, "Score");
			// The template's #VALUE is replaced by the score: 0 at first, then 12 after an
			// increment of 12.
			AddView(scoreText.gameObject, "ScoreTextView", ("_score", scene.Score), ("_scoreText", GameText.FromText("Score: #VALUE")));
			var combo = ScriptableObject.CreateInstance<GameComboVariable>();
			SerializedFields.Set(combo, "_maxValue", 2);
			var comboText = NewText(scene, "Combo");
			comboText.color = Color.white;
			var maxColor = ScriptableObject.CreateInstance<GameColor>();
			SerializedFields.Set(maxColor, "_color", Color.red);
			// With a maximum of 2, the combo text is empty at 0 and shows x1 in the text's own
			// white. At x2, its maximum, it turns the max colour, red.
			AddView(comboText.gameObject, "ComboMultiplierTextView", ("_combo", combo), ("_maxColor", maxColor));
			PlayerLoop.RunFrames(1);

			Assert.Equal("Score: 0", scoreText.text);
			scene.Score.Increment(12);
			Assert.Equal("Score: 12", scoreText.text);

			Assert.Equal("", comboText.text);
			combo.Increment();
			Assert.Equal("x1", comboText.text);
			Assert.Equal(Color.white, comboText.color);
			combo.Increment();
			Assert.Equal("x2", comboText.text);
			Assert.Equal(Color.red, comboText.color);
		}

		[Fact]
		public void TheControlButtonsDriveTheGameState()
		{
			using var scene = new MinigameScene();
			var start = NewButton(scene, "StartGameButton", ("_events", scene.Events));
			var pause = NewButton(scene, "PauseButton", ("_events", scene.Events));
			var resume = NewButton(scene, "ResumeButton", ("_events", scene.Events));
			var gameOver = NewButton(scene, "GameOverTriggerButton", ("_events", scene.Events));
			var exit = NewButton(scene, "ExitGameButton", ("_events", scene.Events));
			var looseLife = NewButton(scene, "LooseLifeButton", ("_life", scene.Life));
			PlayerLoop.RunFrames(1);

			start.onClick.Invoke();
			Assert.Equal(GameState.Started, scene.Events.CurrentState);
			pause.onClick.Invoke();
			Assert.Equal(GameState.Paused, scene.Events.CurrentState);
			resume.onClick.Invoke();
			Assert.Equal(GameState.Started, scene.Events.CurrentState);
			// Lives are set to 2 so the loose-life button's effect shows as 1.
			scene.Life.Set(2);
			looseLife.onClick.Invoke();
			Assert.Equal(1, scene.Life.Value);
			gameOver.onClick.Invoke();
			Assert.Equal(GameState.GameOver, scene.Events.CurrentState);
			exit.onClick.Invoke();
			Assert.Equal(GameState.Leaving, scene.Events.CurrentState);
		}

		[Fact]
		public void ContentIsShownOnlyInItsListedStates()
		{
			using var scene = new MinigameScene();
			var go = scene.NewObject("Pause menu");
			var content = new GameObject("Content");
			content.transform.SetParent(go.transform);
			// Only Paused is listed: the content is hidden before start and while started, and
			// shown while paused.
			AddView(go, "DisplayerAccordingToGameState", ("_events", scene.Events), ("_content", content), ("_visibleStates", new[] { GameState.Paused }));
			PlayerLoop.RunFrames(1);
			Assert.False(content.activeSelf);

			scene.Events.StartGame();
			scene.Events.PauseGame();
			Assert.True(content.activeSelf);
			scene.Events.ResumeGame();
			Assert.False(content.activeSelf);
		}

		[Fact]
		public void TheSelectionPanelFillsItsSlotsFromTheUnlockedGames()
		{
			using var scene = new MinigameScene();
			var maze = MinigameScene.NewMinigame("maze");
			var quiz = MinigameScene.NewMinigame("quiz");
			var race = MinigameScene.NewMinigame("race");
			var list = ScriptableObject.CreateInstance<MinigameDataList>();
			// Three games but four slots; only maze is unlocked, with a best of 7.
			list.SetValue(new[] { maze, quiz, race });
			var save = scene.LoadSave();
			save.UnlockGame(maze);
			save.SaveScoreIfBest("maze", 7, true);
			var panel = scene.NewObject("Panel");
			// The panel stays inactive until every view on it and its slots is in place.
			panel.SetActive(false);
			var containers = new MinigameDataContainer[4];
			var slots = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				slots[i] = NewSlot(scene, panel, out containers[i]);
			}
			var score = slots[0].AddComponent<TextMeshProUGUI>();
			var notDiscovered = new GameObject("Locked");
			notDiscovered.transform.SetParent(slots[1].transform);
			AddView(notDiscovered, "MinigameNotDiscoveredElementDisplayer");
			AddView(slots[0], "MinigameScoreTextView", ("_minigameSavedData", save));
			AddView(panel, "MinigamePanelDataSetter", ("_minigaveSavedData", save), ("_gameMinigames", list), ("_dataContainers", containers));

			panel.SetActive(true);
			PlayerLoop.RunFrames(1);

			// Slot 0 gets maze and its score. Slot 1 stays empty but visible, with its
			// not-discovered element shown, and slot 2 stays visible. Slot 3, past the three
			// listed games, is hidden.
			Assert.Same(maze, containers[0].Value);
			Assert.Equal("7", score.text);
			Assert.Null(containers[1].Value);
			Assert.True(slots[1].activeSelf);
			Assert.True(notDiscovered.activeSelf);
			Assert.True(slots[2].activeSelf);
			Assert.False(slots[3].activeSelf);

			// A game discovered later fills the next slot when the panel opens again.
			panel.SetActive(false);
			save.UnlockGame(quiz);
			panel.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.Same(quiz, containers[1].Value);
			Assert.False(notDiscovered.activeSelf);
		}

		[Fact]
		public void TheNewBadgeShowsUntilTheFirstPositiveScore()
		{
			using var scene = new MinigameScene();
			var quiz = MinigameScene.NewMinigame("quiz");
			var save = scene.LoadSave();
			save.UnlockGame(quiz);
			var slot = NewSlot(scene, scene.NewObject("Panel"), out var container);
			// The slot is active, so the view starts during AddView and the badge check needs no
			// frame.
			container.SetValue(quiz);
			var badge = new GameObject("Badge");
			badge.transform.SetParent(slot.transform);
			AddView(slot, "NewMinigameElementIndicatorDisplayer", ("_minigameSavedData", save), ("_content", badge));
			Assert.True(badge.activeSelf);

			// A first positive score hides the badge at once.
			save.SaveScoreIfBest("quiz", 3, true);

			Assert.False(badge.activeSelf);
		}

		[Fact]
		public void TheMinigameButtonLogsItsKey()
		{
			var platform = RecordingAnalyticsPlatform.Install();
			using var scene = new MinigameScene();
			var slot = NewSlot(scene, scene.NewObject("Panel"), out var container);
			container.SetValue(MinigameScene.NewMinigame("maze"));
			var button = slot.AddComponent<Button>();
			AddView(slot, "StartMinigameButtonLogger");
			PlayerLoop.RunFrames(1);

			button.onClick.Invoke();

			// The event name and the MgButton_ prefix on the key are what the logger sends.
			Assert.Contains(("ButtonClick", "MgButton_maze"), platform.Events);
		}

		[Fact]
		public void TheMinigameButtonOpensItsSceneOverTheWorldAndLeavingTheGameClosesIt()
		{
			using var scene = new MinigameScene();
			MinigameScene.RegisterCurtains();
			var world = scene.NewObject("Hero");
			var ninja = scene.NewMinigameWithScene("ninja");
			var save = scene.LoadSave();
			var slot = NewSlot(scene, scene.NewObject("Panel"), out var container);
			container.SetValue(ninja);
			var button = slot.AddComponent<Button>();
			slot.SetActive(false);
			// The button's view is found by name and needs only the save; the slot is inactive
			// while that field is set.
			SerializedFields.Set(slot.AddComponent(typeof(MinigameEvents).Assembly.GetType("Minigames.StartMinigameButton", true)), "_saveData", save);
			slot.SetActive(true);
			PlayerLoop.RunFrames(1);

			button.onClick.Invoke();
			// The click marks the game played at once, before any scene loads.
			Assert.True(save.HasPlayedGame("ninja"));
			// The curtains close (0.5 s), the scene loads under them, then they open.
			PlayerLoop.RunFrames(10);
			Assert.Null(scene.MinigameRoot);
			PlayerLoop.RunFrames(30);
			Assert.Equal(ninja.ScenePath, scene.MinigameRoot.scene.path);
			Assert.Equal(world.scene.name, SceneManager.GetActiveScene().name);

			scene.Events.LeaveGame();
			PlayerLoop.RunFrames(40);
			// Unity's bool test on an object is false once it is destroyed: the minigame root is
			// gone after leaving, and the world object survives.
			Assert.False(scene.MinigameRoot);
			Assert.True(world);
		}

		[Fact]
		public void AWrongAnswerPlaysTheFailSound()
		{
			using var scene = new MinigameScene();
			var clip = AudioClip.Create("minigame062-fail", 4410, 1, 44100, false);
			// The clip is registered under the address the sound asset refers to.
			Addressables.Register("minigame062-fail", clip);
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio("minigame062-fail"));
			var go = scene.NewObject("Sounds");
			var source = go.AddComponent<AudioSource>();
			AddView(go, "MinigameFailSoundHandler", ("_fail", sound), ("_events", scene.Events));
			PlayerLoop.RunFrames(1);

			scene.Events.NotifySuccess();
			// Two frames are given after each notification before checking; a success plays
			// nothing, and a fail plays the clip once.
			PlayerLoop.RunFrames(2);
			Assert.Empty(source.OneShots);
			scene.Events.NotifyFail();
			PlayerLoop.RunFrames(2);

			Assert.Equal(new[] { clip }, source.OneShots);
		}

		[Fact]
		public void TheHeartsFollowTheRemainingLives()
		{
			using var scene = new MinigameScene();
			var maxLife = ScriptableObject.CreateInstance<GameLifeNumberData>();
			SerializedFields.Set(maxLife, "_maxTrial", 2);
			var row = scene.NewObject("Hearts");
			var hearts = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				hearts[i] = new GameObject("Heart" + i, typeof(RectTransform));
				hearts[i].transform.SetParent(row.transform);
				// Hearts start inactive and get their views, then activate, so each view wakes
				// with its fields set.
				hearts[i].SetActive(false);
				// Each heart carries a ScaleAnimator beside its view.
				hearts[i].AddComponent(typeof(global::UITools.Animation.ScaleAnimator));
				AddView(hearts[i], "MinigameHeartView", ("_totalLife", maxLife), ("_remainingLife", scene.Life), ("_events", scene.Events));
				hearts[i].SetActive(true);
			}
			// Total life is 2 for three hearts.
			scene.Add<GameLifeInitializer>(("_maxLife", maxLife), ("_currentLife", scene.Life), ("_events", scene.Events));
			PlayerLoop.RunFrames(1);
			// The third heart is past the total and hides.
			Assert.False(hearts[2].activeSelf);

			scene.Events.StartGame();
			// 30 frames are given after each change before the hearts are checked.
			PlayerLoop.RunFrames(30);
			Assert.True(hearts[0].activeSelf);
			Assert.True(hearts[1].activeSelf);

			// With one life left, the second heart hides and the first stays.
			scene.Life.LooseOne();
			PlayerLoop.RunFrames(30);
			Assert.True(hearts[0].activeSelf);
			Assert.False(hearts[1].activeSelf);
		}
	}
}
