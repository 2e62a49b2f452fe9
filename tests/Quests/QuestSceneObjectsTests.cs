/*
 * Tests the quest scene components, the quest-count achievement, the developer console commands
 * and the save migration helpers, each against a fresh QuestScene whose Holder is the one quest
 * save data every component is wired to through SerializedFields. Every test starts the save scene
 * before touching the holder. It then triggers a component or changes the holder, and asserts
 * either the holder's state or the component's side effect. Most scene objects are built inactive
 * while their fields are set, so their startup runs with the fields in place. Clean removes them
 * once a test is done.
 */
using System;
using DevConsole;
using Quests;
using Quests.Extensions;
using Tests.Analytics;
using Tests.Tools;
using Tools;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Quests
{
	public class QuestSceneObjectsTests
	{
		// Some scene components are internal to the game: a scene names them, as here by their type name.
		private static Type GameType(string name) => typeof(Quest).Assembly.GetType("Quests." + name);

		/// <summary>
		/// Object.Destroy takes effect at the end of a frame, so one frame is run to finish
		/// removing the objects before the scene is disposed.
		/// </summary>
		private static void Clean(params GameObject[] objects)
		{
			foreach (var go in objects)
				Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void TriggerOnStartStartsTheQuestOfItsStarter()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var go = new GameObject("QuestStart");
			// Kept inactive until the starter's fields and TriggerOnStart are both in place, so
			// the trigger fires on a starter that already knows its quest and holder.
			go.SetActive(false);
			var starter = go.AddComponent<QuestStarter>();
			SerializedFields.Set(starter, "_questSaveData", scene.Holder);
			SerializedFields.Set(starter, "_quest", scene.Herbs);
			go.AddComponent<TriggerOnStart>();
			go.SetActive(true);

			// Start runs on the first frame after activation, and that is when TriggerOnStart
			// triggers the starter.
			PlayerLoop.RunFrames(1);

			Assert.Same(scene.Herbs, scene.Holder.GetCurrentQuest());
			Clean(go);
		}

		[Fact]
		public void CompletersCompleteTheirObjectivesAndQuestThenHaveNoEffect()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var go = new GameObject("Well");
			var one = go.AddComponent<ObjectiveCompleter>();
			SerializedFields.Set(one, "_questSave", scene.Holder);
			SerializedFields.Set(one, "_quest", scene.Intro);
			SerializedFields.Set(one, "_objective", scene.Objective(scene.Intro, "talk"));
			// ObjectivesCompleter is internal, so it is added by type name and driven through
			// ITriggerable; its fields are still set by name like the others.
			var many = (ITriggerable)go.AddComponent(GameType("ObjectivesCompleter"));
			SerializedFields.Set(many, "_questSave", scene.Holder);
			SerializedFields.Set(many, "_quest", scene.Intro);
			SerializedFields.Set(many, "_objectives", new[] { scene.Objective(scene.Intro, "fetch"), scene.Objective(scene.Intro, "flag") });
			var quest = go.AddComponent<QuestCompleter>();
			SerializedFields.Set(quest, "_questSave", scene.Holder);
			SerializedFields.Set(quest, "_quest", scene.Herbs);

			// The single completer finishes talk, then the multi completer finishes fetch and the
			// hidden flag; afterwards both report no effect, since their objectives are done.
			one.Trigger(go);
			many.Trigger(go);

			Assert.True(one.HasNoEffect());
			Assert.True(many.HasNoEffect());
			// With talk, fetch and the hidden flag completed, intro's current objective moves on
			// to back, so the hidden objective counts like any other.
			Assert.Equal("back", scene.Holder.CurrentObjective.Value.Key);
			// The quest completer points at herbs, which is neither started nor completed yet, so
			// triggering it would still change something.
			Assert.False(quest.HasNoEffect());
			quest.Trigger(go);
			Assert.True(scene.Holder.IsQuestCompleted(scene.Herbs));
			Clean(go);
		}

		[Fact]
		public void TriggerAfterObjectiveCompletionFiresAfterItsDelay()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var go = new GameObject("AfterTalk");
			go.SetActive(false);
			var completer = go.AddComponent<QuestCompleter>();
			SerializedFields.Set(completer, "_questSave", scene.Holder);
			SerializedFields.Set(completer, "_quest", scene.Herbs);
			var after = go.AddComponent<TriggerAfterObjectiveCompletion>();
			SerializedFields.Set(after, "_questSavedData", scene.Holder);
			SerializedFields.Set(after, "_quest", scene.Intro);
			SerializedFields.Set(after, "_objective", scene.Objective(scene.Intro, "talk"));
			// The delay between talk being completed and the QuestCompleter on the same object
			// being triggered.
			SerializedFields.Set(after, "_triggerDelaySec", 0.5);
			go.SetActive(true);
			PlayerLoop.RunFrames(1);

			// Completing a different objective of intro must not start the countdown: 30 frames
			// later herbs is still open.
			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "fetch"));
			PlayerLoop.RunFrames(30);
			Assert.False(scene.Holder.IsQuestCompleted(scene.Herbs));

			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "talk"));
			// Two frames are shorter than the 0.5 s delay, so herbs is still open; 30 more frames
			// pass it and the completer fires.
			PlayerLoop.RunFrames(2);
			Assert.False(scene.Holder.IsQuestCompleted(scene.Herbs));
			PlayerLoop.RunFrames(30);
			Assert.True(scene.Holder.IsQuestCompleted(scene.Herbs));
			Clean(go);
		}

		[Fact]
		public void SwitcherShowsTheObjectForTheObjectiveState()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var done = new GameObject("OpenDoor");
			var notDone = new GameObject("ClosedDoor");
			var go = new GameObject("Door");
			go.SetActive(false);
			var switcher = go.AddComponent<ObjectSwitcherAccordingToObjectiveCompletion>();
			SerializedFields.Set(switcher, "_questSavedData", scene.Holder);
			SerializedFields.Set(switcher, "_objective", scene.Objective(scene.Intro, "talk"));
			SerializedFields.Set(switcher, "_completedObject", done);
			SerializedFields.Set(switcher, "_notCompletedObject", notDone);
			// On activation, with talk still open, the switcher shows the not-completed object and
			// hides the completed one.
			go.SetActive(true);
			Assert.False(done.activeSelf);
			Assert.True(notDone.activeSelf);

			// The switch happens inside CompleteObjective itself, with no frame run before the
			// asserts.
			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "talk"));

			Assert.True(done.activeSelf);
			Assert.False(notDone.activeSelf);
			Clean(go, done, notDone);
		}

		[Fact]
		public void AnalyticsGetTheFollowedQuestAndEachCompletedObjective()
		{
			// Installed before the scene is built, so every analytics event sent during the test
			// is collected as a name and value pair.
			var platform = RecordingAnalyticsPlatform.Install();
			using var scene = new QuestScene();
			scene.Save.Start();
			var go = new GameObject("Analytics");
			go.SetActive(false);
			SerializedFields.Set(go.AddComponent<QuestObjectiveKeySetter>(), "_questSavedData", scene.Holder);
			SerializedFields.Set(go.AddComponent<QuestProgressLogger>(), "_questSavedData", scene.Holder);
			go.SetActive(true);

			// Completing talk makes the key setter report intro as the followed quest and fetch as
			// the new objective. The logger reports the completed objective as quest key and
			// objective key joined by an underscore: intro_talk.
			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "talk"));

			Assert.Contains(("key:Quest", "intro"), platform.Events);
			Assert.Contains(("key:Objective", "fetch"), platform.Events);
			Assert.Contains(("QuestObjective", "intro_talk"), platform.Events);
			Clean(go);
		}

		[Fact]
		public void AchievementCountsCompletedQuestsOfItsKinds()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var achievement = ScriptableObject.CreateInstance<QuestCompletedCountAchievementData>();
			SerializedFields.Set(achievement, "_savedData", scene.Holder);
			// With main quests included, completing the optional herbs leaves the count at 0, and
			// completing intro raises it to 1.
			SerializedFields.Set(achievement, "_includingMainQuests", true);
			// Taken before any completion; its value must follow GetCurrentValue as quests
			// complete.
			var values = achievement.CurrentValueProperty;

			scene.Holder.CompleteQuest(scene.Herbs);
			Assert.Equal(0, achievement.GetCurrentValue());
			scene.Holder.CompleteQuest(scene.Intro);

			Assert.Equal(1, achievement.GetCurrentValue());
			Assert.Equal(1, values.Value);
		}

		[Fact]
		public void ConsoleCommandsStartAndCompleteQuestsAndObjectives()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var start = Command<StartQuestCommand>("startQuest", scene);
			var completeQuest = Command<CompleteQuestCommand>("completeQuest", scene);
			var completeObjective = Command<CompleteObjectiveCommand>("completeObjective", scene);
			var console = new DeveloperConsole(new IConsoleCommand[] { start, completeQuest, completeObjective });

			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("startQuest intro"));
			// current stands for the followed quest's current objective. Completing talk makes
			// fetch current.
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("completeObjective current"));
			Assert.Equal("fetch", scene.Holder.CurrentObjective.Value.Key);
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("completeQuest current"));
			Assert.True(scene.Holder.IsQuestCompleted(scene.Intro));
			// With intro already completed, all leaves herbs as the followed quest.
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("startQuest all"));
			Assert.Same(scene.Herbs, scene.Holder.GetCurrentQuest());
			// pick is found by objective key; finishing the only objective of herbs completes the
			// quest.
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("completeObjective pick"));
			Assert.True(scene.Holder.IsQuestCompleted(scene.Herbs));
		}

		[Fact]
		public void ConsoleCommandsReportMissingAndUnknownKeys()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var start = Command<StartQuestCommand>("startQuest", scene);
			var completeQuest = Command<CompleteQuestCommand>("completeQuest", scene);
			var completeObjective = Command<CompleteObjectiveCommand>("completeObjective", scene);

			foreach (var command in new ConsoleCommand[] { start, completeQuest, completeObjective })
			{
				// Every command answers MissingArgument with no argument and WrongArgument for an
				// unknown key.
				Assert.Equal(ErrorCodes.MissingArgument, command.Process(new string[0]));
				Assert.Equal(ErrorCodes.WrongArgument, command.Process(new[] { "nope" }));
				// -list succeeds and logs the keys the command accepts. The log is captured so the
				// test can look for the objective key pick or the quest key herbs.
				var list = string.Join("\n", Logs.Capture(() => Assert.Equal(ErrorCodes.OK, command.Process(new[] { "-list" }))));
				Assert.Contains(command == completeObjective ? "- pick" : "- herbs", list);
			}
			// With nothing followed, "current" is looked up as a key.
			Assert.Equal(ErrorCodes.WrongArgument, completeQuest.Process(new[] { "current" }));
			// None of the calls above started or completed a quest.
			Assert.Empty(scene.Holder.NotCompletedQuests);
			Assert.Empty(scene.Holder.CompletedQuests);
		}

		/// <summary>
		/// Every command gets the scene's quest list and holder, so the commands and the assertions
		/// see the same save state.
		/// </summary>
		private static T Command<T>(string word, QuestScene scene) where T : ConsoleCommand
		{
			var command = Tests.SaveSystem.SaveScene.NewCommand<T>(word);
			SerializedFields.Set(command, "_gameQuestList", scene.Quests);
			SerializedFields.Set(command, "_savedQuest", scene.Holder);
			return command;
		}

		[Fact]
		public void SaveMigrationEditsTheQuestFileOfASlot()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			string slot = scene.Save.CurrentSlot;
			var extra = QuestScene.NewQuest("extra", false);
			scene.Holder.CompleteQuest(scene.Herbs);
			scene.Holder.StartQuest(scene.Intro);

			scene.Holder.CompleteQuestIfNeeded(slot, extra);
			scene.Holder.CompleteQuestIfNeeded(slot, scene.Intro, scene.Herbs);
			// After both calls the slot's completed keys read herbs, intro, extra, so extra is
			// recorded even though it is not in the game list. No quest is left running.
			Assert.Equal(new[] { "herbs", "intro", "extra" }, scene.Holder.ReadData(slot).C);
			Assert.Empty(scene.Holder.ReadData(slot).R);
			// Completing intro in the slot also marks its objectives completed there, down to the
			// last one, back.
			Assert.True(scene.Holder.IsQuestObjectiveCompleted(slot, scene.Objective(scene.Intro, "back"), scene.Intro));

			// Removing intro and then starting it again, because herbs is completed, puts intro
			// back as the first running quest with talk open again.
			scene.Holder.RemoveQuestIfStartedOrCompleted(slot, scene.Intro);
			Assert.False(scene.Holder.IsQuestCompleted(slot, scene.Intro));
			scene.Holder.StartQuestIfOtherIsCompleted(slot, scene.Herbs, scene.Intro);
			Assert.Equal("intro", scene.Holder.ReadData(slot).R[0].K);
			Assert.False(scene.Holder.IsQuestObjectiveCompleted(slot, scene.Objective(scene.Intro, "talk"), scene.Intro));
		}

		[Fact]
		public void SaveMigrationStartsAndCompletesQuestsInASlotWithNoQuestFile()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			// This slot has no quest file yet; the helpers are expected to write data there rather
			// than fail.
			string slot = "old-slot";

			scene.Holder.CompleteQuestIfNeeded(slot, scene.Herbs);
			scene.Holder.StartQuestIfNeeded(slot, scene.Intro);
			// herbs is already completed in that slot, so starting it leaves the running list
			// holding intro alone.
			scene.Holder.StartQuestIfNeeded(slot, scene.Herbs);

			var data = scene.Holder.ReadData(slot);
			Assert.Equal(new[] { "herbs" }, data.C);
			Assert.Equal("intro", Assert.Single(data.R).K);
			Assert.True(scene.Holder.IsQuestCompleted(slot, scene.Herbs));
		}
	}
}
