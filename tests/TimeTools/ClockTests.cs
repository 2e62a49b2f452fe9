/*
 * Tests ClockUpdater writing a TimeReactiveVariable through ClockScene, driving time by running
 * the player loop a set number of frames at 1/30 s each. Each test builds the scene inactive, adds
 * any child triggerables or triggers, activates it, then runs frames and reads the variable in
 * seconds. Float steps and the frame on which counting begins are covered by a one-frame
 * tolerance. The last test instead wires a TimeBasedScoreUploader and LeaderboardUpdater into a
 * service test scene and checks the score that reaches the leaderboard.
 */
using System;
using PlayFab.ClientModels;
using PlayFabHelper;
using Tests.PlayFabHelper;
using TimeTools;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;
using static Tests.TimeTools.ClockScene;

namespace Tests.TimeTools
{
	public class ClockTests
	{
		/// <summary>
		/// About 0.0343 s: one frame plus a margin for float rounding. After 60 frames, for
		/// example, 2 s is expected and anything from 1.9657 to 2.0343 passes.
		/// </summary>
		private const double OneFrame = 1.0 / FramesPerSecond + 0.001;

		[Fact]
		public void AClockStartedAutomaticallyCountsUpFromZero()
		{
			using var scene = new ClockScene(startAutomatically: true);
			scene.Start();
			// The value is checked right after activation and before any frame runs; without an
			// init value the clock begins at zero.
			Assert.Equal(TimeSpan.Zero, scene.Time.Value);

			PlayerLoop.RunFrames(FramesPerSecond * 2);

			Assert.InRange(scene.Seconds, 2 - OneFrame, 2 + OneFrame);
		}

		[Fact]
		public void ACountdownStartsFromItsInitValueAndGoesOnPastZero()
		{
			using var scene = new ClockScene(startAutomatically: true, decrement: true, initSeconds: 1f);
			scene.Start();
			// The third argument compares after rounding to three decimals, so float drift in the
			// 1 s init value does not fail the check.
			Assert.Equal(1, scene.Seconds, 3);

			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.InRange(scene.Seconds, 0.5 - OneFrame, 0.5 + OneFrame);

			PlayerLoop.RunFrames(FramesPerSecond);
			// Half a second, then one more second: 1 - 0.5 - 1 = -0.5, so a countdown is not held
			// at zero.
			Assert.InRange(scene.Seconds, -0.5 - OneFrame, -0.5 + OneFrame);
		}

		[Fact]
		public void StarterAndStopperTriggerablesRunAndPauseTheParentClock()
		{
			using var scene = new ClockScene(startAutomatically: false, initSeconds: 5f);
			var starter = scene.AddToChild("ClockStarter");
			var stopper = scene.AddToChild("ClockStopper");
			scene.Start();

			// Not started: the variable already holds the init value, and it stays.
			PlayerLoop.RunFrames(FramesPerSecond);
			// A clock that was not started keeps its init value through a whole second of frames.
			Assert.Equal(5, scene.Seconds, 3);

			starter.Trigger(null);
			PlayerLoop.RunFrames(FramesPerSecond);
			Assert.InRange(scene.Seconds, 6 - OneFrame, 6 + OneFrame);

			stopper.Trigger(null);
			double stoppedAt = scene.Seconds;
			PlayerLoop.RunFrames(FramesPerSecond);
			// Exact equality holds here because a stopped clock writes nothing to the variable.
			Assert.Equal(stoppedAt, scene.Seconds);

			// Starting again begins from the init value; it does not resume.
			starter.Trigger(null);
			// About 6 s before this start, 5 s right after it, which shows a reset rather than a
			// resume.
			Assert.Equal(5, scene.Seconds, 3);
			PlayerLoop.RunFrames(FramesPerSecond / 2);
			Assert.InRange(scene.Seconds, 5.5 - OneFrame, 5.5 + OneFrame);
		}

		[Fact]
		public void StartingARunningClockDoesNotResetItUnlessForced()
		{
			using var scene = new ClockScene(startAutomatically: true);
			scene.Start();
			PlayerLoop.RunFrames(FramesPerSecond);

			scene.Clock.StartClock();
			// A plain start on a running clock leaves its time at about 1 s.
			Assert.InRange(scene.Seconds, 1 - OneFrame, 1 + OneFrame);

			scene.Clock.StartClock(forceInit: true);
			// With no init seconds set, a forced start puts the time back to exactly zero.
			Assert.Equal(TimeSpan.Zero, scene.Time.Value);
		}

		[Fact]
		public void ATimeTriggerStopsTheClockWhenTheTimeIsReached()
		{
			using var scene = new ClockScene(startAutomatically: true);
			scene.AddToChild("ClockStopper");
			var counter = scene.Child.AddComponent<TriggerCounter>();
			var trigger = scene.Child.AddComponent(GameType("TriggerOnClockTimeReached"));
			SerializedFields.Set(trigger, "_timerVariable", scene.Time);
			SerializedFields.Set(trigger, "_triggerTimeInSeconds", 1f);
			scene.Start();

			PlayerLoop.RunFrames(FramesPerSecond * 3);

			// The trigger fires once, and the ClockStopper on the same child stops the clock. The
			// time therefore stays on the first frame at or past 1 s instead of running on to 3 s.
			Assert.Equal(1, counter.Count);
			Assert.InRange(scene.Seconds, 1, 1 + OneFrame);
		}

		[Fact]
		public void ADescendingTimeTriggerFiresOnceWhenACountdownCrossesItsTime()
		{
			using var scene = new ClockScene(startAutomatically: true, decrement: true, initSeconds: 2f);
			var counter = scene.Child.AddComponent<TriggerCounter>();
			var trigger = scene.Child.AddComponent(GameType("TriggerOnClockTimeReached"));
			SerializedFields.Set(trigger, "_timerVariable", scene.Time);
			SerializedFields.Set(trigger, "_triggerTimeInSeconds", 1f);
			SerializedFields.Set(trigger, "_triggerOnDescending", true);
			scene.Start();

			PlayerLoop.RunFrames(FramesPerSecond / 2);
			// After half a second the countdown is at about 1.5 s and has not crossed 1 s yet.
			Assert.Equal(0, counter.Count);
			PlayerLoop.RunFrames(FramesPerSecond * 3);
			// After three more seconds the time is near -1.5 s and the trigger has fired just
			// once.
			Assert.Equal(1, counter.Count);

			// A new start jumps back up to 2 s; the countdown crosses 1 s again.
			scene.Clock.StartClock(forceInit: true);
			PlayerLoop.RunFrames(FramesPerSecond * 2);
			// Two seconds from 2 s bring the time to about 0, crossing 1 s a second time.
			Assert.Equal(2, counter.Count);
		}

		[Fact]
		public void AnAscendingTriggerIgnoresACountdownAndTheJumpOfARestart()
		{
			using var scene = new ClockScene(startAutomatically: true, decrement: true, initSeconds: 2f);
			var counter = scene.Child.AddComponent<TriggerCounter>();
			var trigger = scene.Child.AddComponent(GameType("TriggerOnClockTimeReached"));
			SerializedFields.Set(trigger, "_timerVariable", scene.Time);
			SerializedFields.Set(trigger, "_triggerTimeInSeconds", 1f);
			scene.Start();

			// At its Start the trigger reads the clock's first value as a move up from zero: 2 s crosses 1 s.
			PlayerLoop.RunFrames(1);
			Assert.Equal(1, counter.Count);

			PlayerLoop.RunFrames(FramesPerSecond * 3);
			// Three seconds from 2 s leave the time near -1 s, past the trigger time in the wrong
			// direction.
			Assert.True(scene.Seconds < 0);

			// Re-initialised from below 1 s to 2 s: OnInit resets the previous time, so no crossing.
			scene.Clock.StartClock(forceInit: true);
			PlayerLoop.RunFrames(1);

			Assert.Equal(1, counter.Count);
		}

		[Fact]
		public void TheTimeIsUploadedAsAScoreInWholeSecondsToTheLeaderboard()
		{
			// Each run gets its own key, so an earlier run cannot leave entries on this
			// leaderboard.
			string key = "clock-" + Guid.NewGuid().ToString("N");
			LeaderboardData leaderboard = PlayFabScene.NewLeaderboard(key);
			using var playFab = new PlayFabScene();
			playFab.Start();
			var time = ScriptableObject.CreateInstance<TimeReactiveVariable>();
			var go = playFab.Save.NewObject("Race", active: false);
			var updater = go.AddComponent<LeaderboardUpdater>();
			SerializedFields.Set(updater, "_leaderboard", leaderboard);
			SerializedFields.Set(updater, "_leaderboardSavedData", playFab.Scores);
			SerializedFields.Set(updater, "_showSuccessMessage", false);
			var uploader = go.AddComponent<TimeBasedScoreUploader>();
			SerializedFields.Set(uploader, "_timerVariable", time);
			go.SetActive(true);
			// One frame lets the newly activated components start before the time is set.
			PlayerLoop.RunFrames(1);

			time.Init(41.6f);
			((ITriggerable)uploader).Trigger(null);

			// 41.6 s becomes 42, so the time is rounded to the nearest second and not cut down to
			// 41.
			Assert.Equal(42, playFab.Scores.GetScore(leaderboard));
			GetLeaderboardResult top = null;
			// Waits until the score is no longer dirty, capped at 120 frames so that a failed
			// upload cannot hang the test.
			for (int frame = 0; frame < 120 && playFab.Scores.IsScoreDirty(leaderboard); frame++)
				PlayerLoop.RunFrames(1);
			PlayFabManager.Instance.GetLeaderboard(key, 10).Subscribe(result => top = result);
			PlayFabScene.RunServerFrames(2);
			// top is only set inside the subscription, so the server frames must run first.
			// Assert.Single also checks that the new leaderboard holds exactly one entry.
			Assert.Equal(42, Assert.Single(top.Leaderboard).StatValue);
		}
	}
}
