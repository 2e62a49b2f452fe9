/*
 * Runs achievements end to end on an AchievementScene. Each test starts the save system and wires
 * unlockers, the dev-console command or the logger through serialized fields. It then checks the
 * holder's unlocks, its unlock events and the slot data read back. Time moves only through
 * PlayerLoop frames, so delayed work such as the streak unlock or the analytics event is reached
 * by running frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Achievements;
using DevConsole;
using SaveSystem;
using Tests.Analytics;
using Tests.SaveSystem;
using Tests.Tools;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Achievements
{
	public class AchievementsTests
	{
		/// <summary>
		/// Finds a game type by its full name in AchievementManager's assembly, for types that the
		/// tests create only by reflection. Assembly.GetType gives null for a name it cannot find.
		/// </summary>
		private static Type GameType(string name) => typeof(AchievementManager).Assembly.GetType("Achievements." + name);

		/// <summary>
		/// Frames that cover the given time, plus one. With frames of 0.25 s, 1.1 s gives ceil(4.4)
		/// + 1 = 6 frames.
		/// </summary>
		private static void RunSeconds(float seconds) => PlayerLoop.RunFrames((int)Math.Ceiling(seconds / PlayerLoop.FrameDuration) + 1);

		[Fact]
		public void ATriggerUnlocksItsAchievementOnceAndSavesIt()
		{
			using var scene = new AchievementScene();
			scene.Save.Start();
			var unlocked = new List<string>();
			scene.Holder.OnAchievementUnlocked.Subscribe(a => unlocked.Add(a.Key));
			var trigger = scene.Save.NewObject("Trigger").AddComponent<AchievementUnlocker>();
			SerializedFields.Set(trigger, "_achievement", scene.First);
			SerializedFields.Set(trigger, "_achievementSavedData", scene.Holder);

			Assert.False(trigger.HasNoEffect());
			// The second trigger must not unlock again: there is one event only, and HasNoEffect
			// turns true once the achievement is unlocked.
			trigger.Trigger(null);
			trigger.Trigger(null);

			Assert.Equal(new[] { "first_steps" }, unlocked);
			Assert.True(trigger.HasNoEffect());
			Assert.False(scene.Holder.IsUnlocked(scene.Second));
			// One unlocked achievement out of the three in the list gives 1/3.
			Assert.Equal(1f / 3f, scene.Holder.GetCompletionPercent(), 3);
			Assert.Equal(new[] { "first_steps" }, scene.Holder.ReadData(scene.Save.CurrentSlot).K);
		}

		[Fact]
		public void UnlocksAreRestoredAtTheNextStart()
		{
			string dataPath;
			// The first scene is disposed before the second opens the same data path, so the
			// second sees only what the first saved.
			using (var scene = new AchievementScene())
			{
				scene.Save.Start();
				scene.Holder.Unlock(scene.Second);
				dataPath = scene.Save.DataPath;
			}

			using (var next = new AchievementScene(dataPath))
			{
				// Unlocks are read back at Start, not when the scene is built.
				Assert.False(next.Holder.IsUnlocked("second_wind"));
				next.Save.Start();

				Assert.True(next.Holder.IsUnlocked("second_wind"));
				Assert.False(next.Holder.IsUnlocked("first_steps"));
			}
		}

		[Fact]
		public void TheDevConsoleCommandUnlocksListsAndRejects()
		{
			using var scene = new AchievementScene();
			scene.Save.Start();
			var command = (ConsoleCommand)ScriptableObject.CreateInstance(GameType("UnlockAchievementCommand"));
			SerializedFields.Set(command, "_command", "achievement");
			SerializedFields.Set(command, "_savedData", scene.Holder);
			SerializedFields.Set(command, "_achievements", scene.List);
			var console = new DeveloperConsole(new ConsoleCommand[] { command });

			// Logs.Capture gathers what is logged while the command runs. The -list option writes
			// each key on a tab-indented dash line.
			var logs = Logs.Capture(() => Assert.Equal(ErrorCodes.OK, console.ProcessCommand("achievement -list")));
			Assert.Contains(logs, log => log.Contains("\t- first_steps") && log.Contains("\t- week_streak"));
			// An unknown key and a missing key are rejected with their own codes, and neither
			// unlocks anything.
			Assert.Equal(ErrorCodes.WrongArgument, console.ProcessCommand("achievement no_such_key"));
			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("achievement"));
			Assert.False(scene.Holder.IsUnlocked("no_such_key"));

			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("achievement second_wind"));
			Assert.True(scene.Holder.IsUnlocked(scene.Second));
			Assert.Equal(new[] { "second_wind" }, scene.Holder.ReadData(scene.Save.CurrentSlot).K);
		}

		[Fact]
		public void ASevenDayLoginStreakUnlocksTheProgressAchievementAtTheNextLoad()
		{
			using var scene = new AchievementScene();
			var manager = scene.Save.Start();
			var unlocker = scene.Save.NewObject("Streak").AddComponent<AchievementWithProgressUnlocker>();
			SerializedFields.Set(unlocker, "_achievement", scene.DailyLogin);
			SerializedFields.Set(unlocker, "_achievementSavedData", scene.Holder);
			// After Start only today's session counts, so the streak is 1 of its 7 and nothing
			// unlocks.
			RunSeconds(3.5f);
			Assert.Equal(1, scene.DailyLogin.GetCurrentValue());
			Assert.False(scene.Holder.IsUnlocked(scene.DailyLogin));

			// Played every day of the last week, as the dev console's playSession command records it.
			var playSession = SaveScene.NewCommand<DailyPlaySessionSetterCommand>("playSession");
			SerializedFields.Set(playSession, "_saveData", scene.Save.Sessions);
			// Six days back in the yyyyMMdd form the command reads; together with today this makes
			// seven days, the goal.
			var sixDaysAgo = DateTime.Now.AddDays(-6).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			Assert.Equal(ErrorCodes.OK, new DeveloperConsole(new ConsoleCommand[] { playSession }).ProcessCommand("playSession " + sixDaysAgo));
			Assert.Equal(7, scene.DailyLogin.GetCurrentValue());
			RunSeconds(1f);
			// The streak is watched through the sessions' loads.
			Assert.False(scene.Holder.IsUnlocked(scene.DailyLogin));

			// Loading the slot again lets the unlocker see the new value; two frames are enough
			// for the unlock and its save.
			manager.LoadSaveSlot(scene.Save.CurrentSlot);
			PlayerLoop.RunFrames(2);

			Assert.True(scene.Holder.IsUnlocked(scene.DailyLogin));
			Assert.Contains("week_streak", scene.Holder.ReadData(scene.Save.CurrentSlot).K);
		}

		[Fact]
		public void AStreakReachedBeforeTheStartUnlocksAfterTheLoadDelay()
		{
			string dataPath;
			using (var scene = new AchievementScene())
			{
				scene.Save.Start();
				// Sessions from nine days back through today give a streak of 10 at the next
				// start, past the goal of 7.
				scene.Save.Sessions.AppendFromDate(DateTime.Now.AddDays(-9).ToString("yyyyMMdd", CultureInfo.InvariantCulture));
				dataPath = scene.Save.DataPath;
			}

			using var next = new AchievementScene(dataPath);
			var unlocker = next.Save.NewObject("Streak").AddComponent<AchievementWithProgressUnlocker>();
			SerializedFields.Set(unlocker, "_achievement", next.DailyLogin);
			SerializedFields.Set(unlocker, "_achievementSavedData", next.Holder);
			next.Save.Start();
			Assert.Equal(10, next.DailyLogin.GetCurrentValue());
			// The unlock waits after Start: it is not done after 2.5 s of frames but is done one
			// second later.
			RunSeconds(2.5f);
			Assert.False(next.Holder.IsUnlocked(next.DailyLogin));
			RunSeconds(1f);

			Assert.True(next.Holder.IsUnlocked(next.DailyLogin));
		}

		[Fact]
		public void AProgressAchievementIsNotUnlockedByATriggerBeforeItsGoal()
		{
			using var scene = new AchievementScene();
			scene.Save.Start();
			var trigger = scene.Save.NewObject("Trigger").AddComponent<AchievementUnlocker>();
			SerializedFields.Set(trigger, "_achievement", scene.DailyLogin);
			SerializedFields.Set(trigger, "_achievementSavedData", scene.Holder);

			// A plain trigger does not unlock this achievement while the streak is below its goal.
			trigger.Trigger(null);

			Assert.False(scene.Holder.IsUnlocked(scene.DailyLogin));
		}

		[Fact]
		public void AnUnlockIsLoggedToAnalyticsOneSecondLater()
		{
			// Installed before the scene so that the unlock's analytics events are recorded.
			var analytics = RecordingAnalyticsPlatform.Install();
			using var scene = new AchievementScene();
			scene.Save.Start();
			var logger = scene.Save.NewObject("Logger").AddComponent(GameType("AchievementLogger"));
			SerializedFields.Set(logger, "_savedData", scene.Holder);
			PlayerLoop.RunFrames(1);

			scene.Holder.Unlock("first_steps");
			// Ten frames are too few; the event arrives only after a second of frames.
			PlayerLoop.RunFrames(10);
			Assert.DoesNotContain(("Achievement", "first_steps"), analytics.Events);
			RunSeconds(1f);

			Assert.Contains(("Achievement", "first_steps"), analytics.Events);
		}

		[Fact]
		public void AnUnknownKeyIsKeptButRaisesNoUnlock()
		{
			using var scene = new AchievementScene();
			scene.Save.Start();
			int events = 0;
			scene.Holder.OnAchievementUnlocked.Subscribe(_ => events++);

			// The key is kept as unlocked even though no achievement in the list has it, yet no
			// unlock event is raised for it.
			scene.Holder.Unlock("not_in_the_list");

			Assert.True(scene.Holder.IsUnlocked("not_in_the_list"));
			Assert.Equal(0, events);
		}

		[Fact]
		public void WithoutThePlatformToolkitTheDummyPlatformStays()
		{
			var go = new GameObject("Achievements platform");
			go.AddComponent(GameType("PlatformToolkitAchievementInitializer"));
			PlayerLoop.RunFrames(1);

			Assert.False(AchievementManager.CurrentPlatform is PlatformToolkitAchievementPlatform);
			Assert.True(AchievementManager.CurrentPlatform.IsAchievementExisting("first_steps"));
			// The object is destroyed and a frame is run so that it does not remain for later
			// tests.
			UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
