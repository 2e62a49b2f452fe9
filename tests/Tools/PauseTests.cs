/*
 * Checks GamePauseManager, a shared instance. PauseGame sets the time scale to 0 and pauses
 * AudioListener; ResumeGame restores the scale held before the first pause and unpauses audio. The
 * GamePauser, GameResumer and GamePauserOnUnfocus components are checked too. Because the manager
 * is shared, Dispose resumes the game and sets the scale back to 1 after each test.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Tools
{
	public class PauseTests : IDisposable
	{
		/// <summary>
		/// These components are looked up by name under the Tools namespace in GamePauseManager's
		/// assembly.
		/// </summary>
		private static Type GameType(string name) => typeof(GamePauseManager).Assembly.GetType("Tools." + name);

		public void Dispose()
		{
			GamePauseManager.Instance.ResumeGame();
			Time.timeScale = 1f;
		}

		[Fact]
		public void PauseStopsTimeAndAudioAndResumeRestoresThem()
		{
			int paused = 0, resumed = 0;
			using var onPaused = GamePauseManager.Instance.OnGamePaused.Subscribe(_ => paused++);
			using var onResumed = GamePauseManager.Instance.OnGameResumed.Subscribe(_ => resumed++);
			// A scale other than 1 shows that resume brings back the saved 0.5 rather than 1.
			Time.timeScale = 0.5f;

			GamePauseManager.Instance.PauseGame();
			float pausedTime = Time.time;
			PlayerLoop.RunFrames(3);

			Assert.True(GamePauseManager.Instance.IsPaused.Value);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(AudioListener.pause);
			// With the time scale at 0, three frames add nothing to Time.time.
			Assert.Equal(pausedTime, Time.time);

			GamePauseManager.Instance.ResumeGame();
			PlayerLoop.RunFrames(1);

			Assert.False(GamePauseManager.Instance.IsPaused.Value);
			Assert.Equal(0.5f, Time.timeScale);
			Assert.False(AudioListener.pause);
			Assert.True(Time.time > pausedTime);
			Assert.Equal((1, 1), (paused, resumed));
		}

		[Fact]
		public void SecondPauseKeepsTheTimeScaleToRestore()
		{
			// The second pause must not overwrite the saved scale with 0: one resume gives back 1.
			// A second resume while not paused leaves 1 as well.
			GamePauseManager.Instance.PauseGame();
			GamePauseManager.Instance.PauseGame();
			GamePauseManager.Instance.ResumeGame();

			Assert.Equal(1f, Time.timeScale);
			GamePauseManager.Instance.ResumeGame();
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void PauserAndResumerTriggerablesDriveThePause()
		{
			var pauser = new GameObject("PauseOnStart");
			pauser.AddComponent(GameType("GamePauser"));
			pauser.AddComponent<TriggerOnStart>();

			// The first frame runs Start, where TriggerOnStart fires GamePauser.
			PlayerLoop.RunFrames(1);
			Assert.True(GamePauseManager.Instance.IsPaused.Value);

			var resumer = new GameObject("ResumeOnEnable");
			resumer.AddComponent(GameType("GameResumer"));
			// TriggerOnEnable fires as it is added to the active object, so the game is resumed
			// without running a frame.
			resumer.AddComponent<TriggerOnEnable>();
			Assert.False(GamePauseManager.Instance.IsPaused.Value);

			Object.Destroy(pauser);
			Object.Destroy(resumer);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void LosingFocusPausesAndRegainingItResumes()
		{
			using var folder = new TempDataFolder();
			var go = new GameObject("PauserOnUnfocus");
			go.AddComponent(GameType("GamePauserOnUnfocus"));

			// Broadcast calls OnApplicationFocus on the scene's objects, first with false, as on
			// losing window focus, then with true.
			PlayerLoop.Broadcast("OnApplicationFocus", false);
			Assert.True(GamePauseManager.Instance.IsPaused.Value);

			PlayerLoop.Broadcast("OnApplicationFocus", true);
			Assert.False(GamePauseManager.Instance.IsPaused.Value);

			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
