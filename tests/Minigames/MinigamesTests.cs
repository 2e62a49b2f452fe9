/*
 * Exercises the minigame runtime through scene-level tests. A MinigameScene fixture supplies the
 * shared events, clock, life, score and zen-mode assets, and components are added with their
 * serialized fields set by name. PlayerLoop.RunFrames advances frames so that components start and
 * time passes. Most tests run one frame before driving the shared MinigameEvents, so listeners are
 * in place when states change. Save tests reopen the save through LoadSave to check that what was
 * written persists, and 30 frames are expected to make about one second on the clock.
 */
using System.Collections.Generic;
using Minigames;
using Tests.Analytics;
using Tests.DevConsole;
using Tests.Tools;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
	public class MinigamesTests
	{
		/// <summary>
		/// The leaderboard side of a minigame scene: keeps the scores it is given.
		/// </summary>
		private sealed class RecordingScoreUploader : MonoBehaviour, IScoreUploader
		{
			/// <summary>
			/// Scores in the order the scene's uploader passed them; the upload test expects only
			/// the new best here.
			/// </summary>
			public readonly List<int> Uploaded = new List<int>();

			public void UploadScore(int score) => Uploaded.Add(score);
		}

		/// <summary>
		/// Builds a life-count asset and writes its private serialized maximum by field name, as
		/// the inspector would.
		/// </summary>
		private static GameLifeNumberData NewMaxLife(int value)
		{
			var data = ScriptableObject.CreateInstance<GameLifeNumberData>();
			SerializedFields.Set(data, "_maxTrial", value);
			return data;
		}

		/// <summary>
		/// Same pattern for the time-limit asset; the value is in whole seconds.
		/// </summary>
		private static GameTimeLimitData NewTimeLimit(long seconds)
		{
			var data = ScriptableObject.CreateInstance<GameTimeLimitData>();
			SerializedFields.Set(data, "_timeLimitSec", seconds);
			return data;
		}

		[Fact]
		public void StartingAGamePassesThroughInitThenRunsAndPauseResumeOnlyApplyInTheirStates()
		{
			var events = ScriptableObject.CreateInstance<MinigameEvents>();
			var states = new List<GameState>();
			// Subscribing first records the NotStarted value the state holds on subscribing, which
			// is why the expected list begins with it.
			events.GameStateProperty.Subscribe(states.Add);

			// Resume and pause before any start are ignored, so the state stays NotStarted.
			events.ResumeGame();
			events.PauseGame();
			Assert.Equal(GameState.NotStarted, events.CurrentState);

			// StartGame emits Init before Started. The second pause and the resume after game over
			// change nothing, so neither shows up in the recorded list.
			events.StartGame();
			events.PauseGame();
			events.PauseGame();
			events.ResumeGame();
			events.GameOver();
			events.ResumeGame();
			events.LeaveGame();

			Assert.Equal(new[] { GameState.NotStarted, GameState.Init, GameState.Started, GameState.Paused, GameState.Started, GameState.GameOver, GameState.Leaving }, states);
		}

		[Fact]
		public void TheAutoStarterStartsTheGameOneFrameAfterItsStart()
		{
			using var scene = new MinigameScene();
			scene.Add<MinigameAutoStarter>(("_events", scene.Events));

			// After one frame the starter has started but not yet fired; two more frames in, the
			// game has started.
			PlayerLoop.RunFrames(1);
			Assert.Equal(GameState.NotStarted, scene.Events.CurrentState);
			PlayerLoop.RunFrames(2);
			Assert.Equal(GameState.Started, scene.Events.CurrentState);
		}

		[Fact]
		public void TheClockRunsOnlyWhileTheGameIsStarted()
		{
			using var scene = new MinigameScene();
			scene.Add<ClockUpdater>(("_clock", scene.Clock), ("_events", scene.Events));
			// Frames before StartGame add nothing to the clock.
			PlayerLoop.RunFrames(5);
			Assert.Equal(0, scene.Clock.ElapsedTimeMs);

			scene.Events.StartGame();
			PlayerLoop.RunFrames(30);
			// 30 frames of about 33 ms each give close to 1000 ms, hence the 990 to 1010 band and
			// one whole second.
			Assert.InRange(scene.Clock.ElapsedTimeMs, 990, 1010);
			Assert.Equal(1, scene.Clock.ElapsedTimeSeconds);

			scene.Events.PauseGame();
			// Paused frames leave the elapsed time where it was.
			PlayerLoop.RunFrames(30);
			Assert.InRange(scene.Clock.ElapsedTimeMs, 990, 1010);

			// A new round starts the clock from zero.
			scene.Events.StopGame();
			scene.Events.StartGame();
			Assert.Equal(0, scene.Clock.ElapsedTimeMs);
		}

		[Fact]
		public void ZenModeFreezesTheClockAndAClockPauseHoldsItForItsDuration()
		{
			using var scene = new MinigameScene();
			// The zen flag is optional on the updater; this one is given it.
			scene.Add<ClockUpdater>(("_clock", scene.Clock), ("_events", scene.Events), ("_zenMode", new Optional<ZenModeReactiveVariable>(scene.Zen)));
			PlayerLoop.RunFrames(1);
			scene.Events.StartGame();

			// With zen mode on, 30 running frames add nothing.
			scene.Zen.SetValue(true);
			PlayerLoop.RunFrames(30);
			Assert.Equal(0, scene.Clock.ElapsedTimeMs);

			scene.Zen.SetValue(false);
			// PauseClock(1f) holds the clock for one second: 15 frames (about 0.5 s) leave it at
			// 0, and of the next 45 frames (1.5 s) only part counts, hence the wide 300 to 1001 ms
			// band.
			scene.Events.PauseClock(1f);
			PlayerLoop.RunFrames(15);
			Assert.Equal(0, scene.Clock.ElapsedTimeMs);
			PlayerLoop.RunFrames(45);
			Assert.InRange(scene.Clock.ElapsedTimeMs, 300, 1001);
		}

		[Fact]
		public void PassingTheTimeLimitEndsTheGame()
		{
			using var scene = new MinigameScene();
			var go = scene.NewObject("Clock");
			scene.Add<ClockUpdater>(go, ("_clock", scene.Clock), ("_events", scene.Events));
			// Both components share one object and one clock; the limit is 1 second.
			scene.Add<TimeLimitGameOverTrigger>(go, ("_timeLimit", NewTimeLimit(1)), ("_clock", scene.Clock), ("_events", scene.Events));
			PlayerLoop.RunFrames(1);
			scene.Events.StartGame();

			// 25 frames is about 0.83 s, still under the limit; 10 more reach about 1.17 s, past
			// it.
			PlayerLoop.RunFrames(25);
			Assert.Equal(GameState.Started, scene.Events.CurrentState);
			PlayerLoop.RunFrames(10);
			Assert.Equal(GameState.GameOver, scene.Events.CurrentState);
			// The clock stops with the game.
			double atGameOver = scene.Clock.ElapsedTimeMs;
			PlayerLoop.RunFrames(10);
			Assert.Equal(atGameOver, scene.Clock.ElapsedTimeMs);
		}

		[Fact]
		public void LosingTheLastLifeEndsTheGame()
		{
			using var scene = new MinigameScene();
			var go = scene.NewObject("Lives");
			// Both life components share the scene's life variable; the initializer fills it to
			// the maximum of 3 on the first frame.
			scene.Add<GameLifeInitializer>(go, ("_maxLife", NewMaxLife(3)), ("_currentLife", scene.Life), ("_events", scene.Events));
			scene.Add<LifeRelatedGameOverTrigger>(go, ("_currentLife", scene.Life), ("_events", scene.Events));
			PlayerLoop.RunFrames(1);
			Assert.Equal(3, scene.Life.Value);

			scene.Events.StartGame();
			// Two losses leave one life and the game running; the third reaches 0 and ends it.
			scene.Life.LooseOne();
			scene.Life.LooseOne();
			Assert.Equal(GameState.Started, scene.Events.CurrentState);
			scene.Life.LooseOne();
			Assert.Equal(0, scene.Life.Value);
			Assert.Equal(GameState.GameOver, scene.Events.CurrentState);

			// The next round gives the lives back.
			scene.Events.StartGame();
			Assert.Equal(3, scene.Life.Value);
		}

		[Fact]
		public void LivesRunningOutBeforeTheGameStartsDoNotEndItAndZenModeGivesEndlessLives()
		{
			using var scene = new MinigameScene();
			var go = scene.NewObject("Lives");
			scene.Add<GameLifeInitializer>(go, ("_maxLife", NewMaxLife(1)), ("_currentLife", scene.Life), ("_events", scene.Events), ("_zenMode", new Optional<ZenModeReactiveVariable>(scene.Zen)));
			scene.Add<LifeRelatedGameOverTrigger>(go, ("_currentLife", scene.Life), ("_events", scene.Events));
			PlayerLoop.RunFrames(1);

			// Dropping to 0 lives while NotStarted does not trigger game over.
			scene.Life.LooseOne();
			Assert.Equal(GameState.NotStarted, scene.Events.CurrentState);

			// Turning zen on sets lives to int.MaxValue, so a loss after starting cannot end the
			// game.
			scene.Zen.SetValue(true);
			Assert.Equal(int.MaxValue, scene.Life.Value);
			scene.Events.StartGame();
			scene.Life.LooseOne();
			Assert.Equal(GameState.Started, scene.Events.CurrentState);
		}

		[Fact]
		public void TheScoreStartsEachRoundAtZeroAndTheComboStaysWithinItsBounds()
		{
			using var scene = new MinigameScene();
			// The reseter zeroes the score on each start; it gets a frame to start before the
			// round begins.
			scene.Add<ScoreReseter>(("_score", scene.Score), ("_events", scene.Events));
			PlayerLoop.RunFrames(1);
			var increments = new List<int>();
			// Each increment is also emitted as its own amount, recorded here.
			scene.Score.OnScoreIncremented.Subscribe(increments.Add);

			scene.Events.StartGame();
			scene.Score.Increment(5);
			scene.Score.Increment(2);
			Assert.Equal(7, scene.Score.Value);
			Assert.Equal(new[] { 5, 2 }, increments);
			scene.Events.GameOver();
			// Game over keeps the score; only the next StartGame clears it.
			Assert.Equal(7, scene.Score.Value);
			scene.Events.StartGame();
			Assert.Equal(0, scene.Score.Value);

			var combo = ScriptableObject.CreateInstance<GameComboVariable>();
			// Combo capped at 2: a decrement from 0 stays at 0, and the third increment is
			// dropped, leaving it at its maximum.
			SerializedFields.Set(combo, "_maxValue", 2);
			combo.Decrement();
			Assert.Equal(0, combo.Value);
			combo.Increment();
			combo.Increment();
			combo.Increment();
			Assert.Equal(2, combo.Value);
			Assert.True(combo.IsMax());
		}

		[Fact]
		public void GameOverSavesANewBestScoreThatTheNextStartReadsBack()
		{
			using var scene = new MinigameScene();
			var minigame = MinigameScene.NewMinigame("maze");
			var save = scene.LoadSave();
			save.UnlockGame(minigame);
			// The game is unlocked in the save first, so the saver has an entry for its key.
			scene.Add<ScoreSaver>(("_minigame", minigame), ("_score", scene.Score), ("_minigameSavedData", save), ("_events", scene.Events));
			PlayerLoop.RunFrames(1);

			scene.Events.StartGame();
			// Round one scores 12 and round two 8; only the higher, 12, is kept as best.
			scene.Score.Set(12);
			scene.Events.GameOver();
			scene.Events.StartGame();
			scene.Score.Set(8);
			scene.Events.GameOver();
			Assert.Equal(12, save.GetBestScore("maze"));

			// A fresh load from the same storage shows the best and the played mark were written,
			// not just held in memory.
			var reloaded = scene.LoadSave();
			Assert.Equal(12, reloaded.GetBestScore("maze"));
			Assert.True(reloaded.HasPlayedGame("maze"));
		}

		[Fact]
		public void ZenModeSavesNothing()
		{
			using var scene = new MinigameScene();
			var minigame = MinigameScene.NewMinigame("maze");
			var save = scene.LoadSave();
			save.UnlockGame(minigame);
			scene.Add<ScoreSaver>(("_minigame", minigame), ("_score", scene.Score), ("_minigameSavedData", save), ("_events", scene.Events), ("_zenMode", new Optional<ZenModeReactiveVariable>(scene.Zen)));
			PlayerLoop.RunFrames(1);
			// Zen is switched on before the round, so the saver writes nothing.
			scene.Zen.SetValue(true);

			scene.Events.StartGame();
			scene.Score.Set(30);
			scene.Events.GameOver();

			// -1 is what GetBestScore returns for an unlocked game with no saved score.
			Assert.Equal(-1, save.GetBestScore("maze"));
		}

		[Fact]
		public void ForALowerIsBestGameOnlyALowerScoreReplacesThePlayedBest()
		{
			using var scene = new MinigameScene();
			var save = scene.LoadSave();
			// Both games are lower-is-best, and the false passed to SaveScoreIfBest and
			// IsBestScore matches that.
			save.UnlockGame(MinigameScene.NewMinigame("race", isHigherScoreBest: false));
			save.UnlockGame(MinigameScene.NewMinigame("rally", isHigherScoreBest: false));

			// Rally was never marked played, so its first score, 40, is stored directly.
			save.SaveScoreIfBest("rally", 40, false);
			Assert.Equal(40, save.GetBestScore("rally"));
			// Marking race played records a best of 0. Against it, 0 counts as best and 1 does
			// not, and a negative -3 leaves it at 0.
			save.MarkGameAsPlayed("race");
			Assert.Equal(0, save.GetBestScore("race"));
			Assert.True(save.IsBestScore("race", 0, false));
			Assert.False(save.IsBestScore("race", 1, false));
			save.SaveScoreIfBest("race", -3, false);
			Assert.Equal(0, save.GetBestScore("race"));
			// Started from the menu (marked played), then scored.
			save.SaveScoreIfBest("race", 40, false);
			// From 40, 50 is worse and is ignored; 30 is lower and replaces it, and a fresh load
			// sees 30.
			save.SaveScoreIfBest("race", 50, false);
			Assert.Equal(40, save.GetBestScore("race"));
			save.SaveScoreIfBest("race", 30, false);
			Assert.Equal(30, scene.LoadSave().GetBestScore("race"));
		}

		[Fact]
		public void UnlockingAMinigameAnnouncesItOnceAndKeepsItUnplayed()
		{
			using var scene = new MinigameScene();
			var minigame = MinigameScene.NewMinigame("quiz");
			var save = scene.LoadSave();
			var discovered = new List<string>();
			save.OnMinigameDiscovered.Subscribe(m => discovered.Add(m.Key));
			var unlocker = scene.Add<MinigameUnlocker>(("_minigame", minigame), ("_minigameSavedData", save));
			// Before triggering, the unlocker reports that it would have an effect.
			Assert.False(unlocker.HasNoEffect());

			unlocker.Trigger();
			// The second trigger finds the game already unlocked: discovery is announced once, and
			// HasNoEffect turns true.
			unlocker.Trigger();

			Assert.Equal(new[] { "quiz" }, discovered);
			Assert.True(unlocker.HasNoEffect());
			// Unlocking does not mark the game played, so it counts as not yet played, also after
			// a reload.
			Assert.True(save.IsThereAnyNotPlayedGame());
			var reloaded = scene.LoadSave();
			Assert.True(reloaded.IsGameUnlocked("quiz"));
			Assert.False(reloaded.HasPlayedGame("quiz"));
		}

		[Fact]
		public void TheUnlockCommandUnlocksByKeyAndAnswersErrorCodes()
		{
			using var scene = new MinigameScene();
			var list = ScriptableObject.CreateInstance<MinigameDataList>();
			list.SetValue(new[] { MinigameScene.NewMinigame("maze"), MinigameScene.NewMinigame("quiz") });
			var save = scene.LoadSave();
			var command = ScriptableObject.CreateInstance<UnlockMinigameCommand>();
			// The command's list and save are private serialized fields, set by name.
			SerializedFields.Set(command, "_minigames", list);
			SerializedFields.Set(command, "_savedMinigameData", save);

			// Result codes: no argument gives 5, and an unknown key gives 1 (keys are
			// case-sensitive, so "Quiz" fails). -list gives 0 and logs a line naming both
			// minigames.
			Assert.Equal(5, command.Process(new string[0]));
			Assert.Equal(1, command.Process(new[] { "Quiz" }));
			Assert.Contains(Logs.Capture(() => Assert.Equal(0, command.Process(new[] { "-list" }))), l => l.Contains("- maze") && l.Contains("- quiz"));
			// Listing and failed lookups unlock nothing; the exact key unlocks only that game.
			Assert.False(save.IsGameUnlocked("quiz"));
			Assert.Equal(0, command.Process(new[] { "quiz" }));
			Assert.True(save.IsGameUnlocked("quiz"));
			Assert.False(save.IsGameUnlocked("maze"));
		}

		[Fact]
		public void UnlockingInTheSaveFileAddsTheKeyOnce()
		{
			using var scene = new MinigameScene();
			var save = scene.LoadSave();
			save.UnlockGame(MinigameScene.NewMinigame("maze"));
			// Maze gets a stored best of 4, so the reload can show that unlocking another game
			// kept it.
			save.SaveScoreIfBest("maze", 4, true);

			// Unlocking quiz twice through the per-slot method must leave one entry for it: the
			// slot's M array holds maze and quiz, 2 entries.
			save.UnlockMinigamIfNeeded(MinigameScene.Slot, MinigameScene.NewMinigame("quiz"));
			save.UnlockMinigamIfNeeded(MinigameScene.Slot, MinigameScene.NewMinigame("quiz"));

			var data = save.ReadData(MinigameScene.Slot);
			Assert.Equal(2, data.M.Length);
			var reloaded = scene.LoadSave();
			Assert.Equal(4, reloaded.GetBestScore("maze"));
			// Quiz is unlocked with no score, hence -1.
			Assert.Equal(-1, reloaded.GetBestScore("quiz"));
		}

		[Fact]
		public void GameOverUploadsOnlyANewBestAboveZero()
		{
			using var scene = new MinigameScene();
			var minigame = MinigameScene.NewMinigame("maze");
			var save = scene.LoadSave();
			save.UnlockGame(minigame);
			// The saved best is 10 before any round.
			save.SaveScoreIfBest("maze", 10, true);
			var go = scene.NewObject("Leaderboard");
			// The recording uploader sits on the same object as MinigameScoreUploader.
			var uploader = go.AddComponent<RecordingScoreUploader>();
			scene.Add<MinigameScoreUploader>(go, ("_minigame", minigame), ("_savedData", save), ("_events", scene.Events), ("_score", scene.Score));
			PlayerLoop.RunFrames(1);

			// 9 is below the saved 10 and 0 is not above zero, so of the three rounds only 15 is
			// uploaded.
			foreach (int score in new[] { 9, 15, 0 })
			{
				scene.Events.StartGame();
				scene.Score.Set(score);
				scene.Events.GameOver();
			}

			Assert.Equal(new[] { 15 }, uploader.Uploaded);
		}

		[Fact]
		public void AnAnswerShowsAReactionFromThePoolAtOneOfThePositions()
		{
			using var scene = new MinigameScene();
			var data = ScriptableObject.CreateInstance<ResultReactionData>();
			// A positive rate of 1 and a negative rate of 0; with these a fail shows nothing and a
			// success shows the single positive text.
			SerializedFields.Set(data, "_positiveApparitionRate", 1f);
			SerializedFields.Set(data, "_positiveReactions", new[] { "Great!" });
			SerializedFields.Set(data, "_negativeApparitionRate", 0f);
			SerializedFields.Set(data, "_negativeReactions", new[] { "Oops" });
			var prefab = Prefabs.Create("Reaction");
			prefab.AddComponent<ResultReactionDataContainer>();
			// The single child Spot at (4, 2, 0) is the only position a reaction can take.
			var positions = scene.NewObject("Positions");
			var spot = new GameObject("Spot");
			spot.transform.SetParent(positions.transform);
			spot.transform.position = new Vector3(4, 2, 0);
			var go = scene.NewObject("Reactions");
			// The pool and generator are added while the object is inactive, so their fields are
			// set before they wake.
			go.SetActive(false);
			var pool = go.AddComponent<PrefabBasedPoolHandler>();
			SerializedFields.Set(pool, "_prefab", prefab);
			SerializedFields.Set(pool, "_container", go);
			var generator = go.AddComponent<ResultReactionGenerator>();
			SerializedFields.Set(generator, "_data", data);
			SerializedFields.Set(generator, "_positionContainer", positions);
			SerializedFields.Set(generator, "_events", scene.Events);
			go.SetActive(true);
			PlayerLoop.RunFrames(1);

			scene.Events.NotifyFail();
			Assert.Null(go.GetComponentInChildren<ResultReactionDataContainer>());
			scene.Events.NotifySuccess();

			var reaction = go.GetComponentInChildren<ResultReactionDataContainer>();
			Assert.NotNull(reaction);
			Assert.Equal("Great!", reaction.Text.Value);
			Assert.True(reaction.IsCorrect.Value);
			Assert.Equal(new Vector3(4, 2, 0), reaction.transform.position);
			// Destroying a reaction deactivates its object rather than removing it.
			reaction.DestroyReaction(reaction.gameObject);
			Assert.False(reaction.gameObject.activeSelf);
		}

		[Fact]
		public void GameOverLogsThePlayedSecondsUnderTheMinigameKey()
		{
			var platform = RecordingAnalyticsPlatform.Install();
			using var scene = new MinigameScene();
			var go = scene.NewObject("Logger");
			go.SetActive(false);
			// The logger type is looked up by its full name in the minigame assembly and added to
			// an inactive object, so its fields are in place before it wakes.
			var logger = go.AddComponent(typeof(MinigameEvents).Assembly.GetType("Minigames.MinigameDurationLogger"));
			SerializedFields.Set(logger, "_minigame", MinigameScene.NewMinigame("maze"));
			SerializedFields.Set(logger, "_events", scene.Events);
			SerializedFields.Set(logger, "_clock", scene.Clock);
			go.SetActive(true);
			PlayerLoop.RunFrames(1);

			// 2500 ms on the clock is logged as "2": the played seconds are whole, with the half
			// second dropped.
			scene.Clock.IncrementInMs(2500);
			scene.Events.GameOver();

			Assert.Contains(("game_maze", "2"), platform.Events);
		}

		[Fact]
		public void TheStartMinigameCommandListsTheMinigamesAndOpensOneByItsKey()
		{
			using var scene = new MinigameScene();
			// The curtains are registered before a scene-backed minigame is opened.
			MinigameScene.RegisterCurtains();
			var ninja = scene.NewMinigameWithScene("ninja");
			var list = ScriptableObject.CreateInstance<MinigameDataList>();
			list.SetValue(new[] { ninja, MinigameScene.NewMinigame("maze") });
			var command = ScriptableObject.CreateInstance<StartMinigameCommand>();
			SerializedFields.Set(command, "_command", "startMinigame");
			SerializedFields.Set(command, "_minigames", list);
			var console = DevConsolePrefab.Load(command);

			var logs = Logs.Capture(() => DevConsolePrefab.Type(console, "startMinigame -list"));
			// -list logs a line holding each key behind a tab and dash.
			Assert.Contains(logs, line => line.Contains("\t- ninja") && line.Contains("\t- maze"));
			// Keys are matched exactly.
			logs = Logs.Capture(() => DevConsolePrefab.Type(console, "startMinigame Ninja"));
			Assert.Contains("Command startMinigame processed with result 1", logs);

			DevConsolePrefab.Type(console, "startMinigame ninja");
			// 40 frames cover the curtains and the scene load; the loaded root's scene path must
			// be ninja's.
			PlayerLoop.RunFrames(40);
			Assert.Equal(ninja.ScenePath, scene.MinigameRoot.scene.path);
		}
	}
}
