/*
 * Tests the quest holder through QuestScene: starting quests, completing objectives and quests,
 * which objective is current, and what reaches the save file. Tests that use the holder start the
 * save first, and the first test opens a second scene on the same data path to show that state
 * survives a restart. The asserted JSON shows the save layout: R lists running quests, each with
 * its key K and its completed objective keys O, and C lists completed quest keys.
 */
using System.Collections.Generic;
using System.Linq;
using Quests;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Quests
{
	public class QuestLogTests
	{
		[Fact]
		public void StartedQuestIsFollowedAndSavedForTheNextStart()
		{
			string dataPath;
			using (var scene = new QuestScene())
			{
				// Kept so the second scene reads the file this one wrote.
				dataPath = scene.Save.DataPath;
				scene.Save.Start();
				var started = new List<Quest>();
				scene.Holder.OnQuestStarted.Subscribe(started.Add);

				scene.Holder.StartQuest(scene.Intro);

				Assert.Equal(new[] { scene.Intro }, started);
				Assert.Same(scene.Intro, scene.Holder.GetCurrentQuest());
				Assert.Equal("talk", scene.Holder.CurrentObjective.Value.Key);
				// The save is written as soon as the quest starts, before the scene ends.
				Assert.Contains("\"K\":\"intro\"", scene.SaveJson);
			}
			using (var next = new QuestScene(dataPath))
			{
				next.Save.Start();

				// The started quest and its first objective come back from the file, with nothing
				// completed.
				Assert.Equal("intro", next.Holder.GetCurrentQuest().Key);
				Assert.Equal("talk", next.Holder.CurrentObjective.Value.Key);
				Assert.Empty(next.Holder.GetCompletedQuests());
			}
		}

		[Fact]
		public void SaveFileHoldsRunningQuestsWithTheirObjectivesAndCompletedKeys()
		{
			using var scene = new QuestScene();
			scene.Save.Start();

			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "talk"));
			scene.Holder.CompleteQuest(scene.Herbs);

			// Whitespace is stripped so only content is compared; intro counts as running with
			// "talk" done though it was never started, and herbs goes straight to completed.
			Assert.Equal("{\"R\":[{\"K\":\"intro\",\"O\":[\"talk\"]}],\"C\":[\"herbs\"]}", scene.SaveJson.Replace(" ", "").Replace("\n", "").Replace("\r", ""));
		}

		[Fact]
		public void CompletingObjectivesMovesTheCurrentObjectiveOnAndSkipsHiddenOnes()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var completed = new List<(Quest Quest, QuestObjective Objective)>();
			scene.Holder.OnObjectiveCompleted.Subscribe(completed.Add);
			scene.Holder.StartQuest(scene.Intro);

			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "talk"));
			Assert.Equal("fetch", scene.Holder.CurrentObjective.Value.Key);

			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "fetch"));
			// "back" waits for every earlier objective, the hidden one included.
			Assert.Null(scene.Holder.CurrentObjective.Value);

			// Completing the hidden "flag" is what frees "back".
			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "flag"));
			Assert.Equal("back", scene.Holder.CurrentObjective.Value.Key);
			// Completions are reported in the order they happened, the hidden one included.
			Assert.Equal(new[] { "talk", "fetch", "flag" }, completed.Select(c => c.Objective.Key));
			Assert.True(scene.Holder.IsObjectiveCompleted(scene.Objective(scene.Intro, "fetch")));
			Assert.False(scene.Holder.IsObjectiveCompleted(scene.Objective(scene.Intro, "back")));
		}

		[Fact]
		public void LastObjectiveCompletesTheQuestAndFocusGoesToTheMainQuestLeft()
		{
			using var scene = new QuestScene();
			var side = QuestScene.NewQuest("side", true, QuestScene.NewObjective("s1", "Side"));
			var main2 = QuestScene.NewQuest("main2", false, QuestScene.NewObjective("m1", "Main"));
			scene.Quests.SetValue(new[] { scene.Intro, scene.Herbs, side, main2 });
			scene.Save.Start();
			var completed = new List<Quest>();
			scene.Holder.OnQuestCompleted.Subscribe(completed.Add);
			scene.Holder.StartQuest(main2, false);
			scene.Holder.StartQuest(side, false);
			scene.Holder.StartQuest(scene.Herbs);

			scene.Holder.CompleteObjective(scene.Herbs, scene.Objective(scene.Herbs, "pick"));

			Assert.Equal(new[] { scene.Herbs }, completed);
			Assert.True(scene.Holder.IsQuestCompleted("herbs"));
			// Focus moves to main2, not to side, though side was started later.
			Assert.Same(main2, scene.Holder.GetCurrentQuest());
			Assert.Equal("m1", scene.Holder.CurrentObjective.Value.Key);
			// Running quests come newest first: side was started after main2.
			Assert.Equal(new[] { side, main2 }, scene.Holder.GetCurrentQuests());
		}

		[Fact]
		public void CompletedQuestIsNotRestartedAndListsComeNewestFirst()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			scene.Holder.CompleteQuest(scene.Intro);
			scene.Holder.CompleteQuest(scene.Herbs);

			// Starting an already completed quest does not bring it back.
			scene.Holder.StartQuest(scene.Intro);

			Assert.Empty(scene.Holder.NotCompletedQuests);
			Assert.Null(scene.Holder.GetCurrentQuest());
			// Herbs was completed last and is listed first.
			Assert.Equal(new[] { scene.Herbs, scene.Intro }, scene.Holder.GetCompletedQuests());
			Assert.Equal(1, scene.Holder.GetCompletedQuestsCount(true, false));
			Assert.Equal(2, scene.Holder.GetCompletedQuestsCount());
			Assert.Equal(0, scene.Holder.GetCompletedQuestsCount(false, false));
		}

		[Fact]
		public void ObjectiveWithADependencyWaitsForIt()
		{
			using var scene = new QuestScene();
			var free = QuestScene.NewObjective("free", "Free");
			var first = QuestScene.NewObjective("first", "First");
			// Both objectives drop the rule of waiting for earlier ones, and free waits on first
			// instead, so first is current though free is listed first.
			SerializedFields.Set(free, "_dependsOnPreviousObjectives", false);
			SerializedFields.Set(first, "_dependsOnPreviousObjectives", false);
			SerializedFields.Set(free, "_dependsOnObjective", new Optional<QuestObjective>(first));
			var quest = QuestScene.NewQuest("dep", false, free, first);
			scene.Quests.SetValue(new[] { quest });
			scene.Save.Start();

			scene.Holder.StartQuest(quest);
			Assert.Equal("first", scene.Holder.CurrentObjective.Value.Key);

			scene.Holder.CompleteObjective(quest, first);
			Assert.Equal("free", scene.Holder.CurrentObjective.Value.Key);
		}

		[Fact]
		public void ObjectiveOfAQuestNotStartedStartsIt()
		{
			using var scene = new QuestScene();
			scene.Save.Start();

			// Completing an objective of a quest not yet started starts the quest; "talk" is still
			// current since only "fetch" is done.
			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "fetch"));

			Assert.Same(scene.Intro, scene.Holder.GetCurrentQuest());
			Assert.Equal("talk", scene.Holder.CurrentObjective.Value.Key);
			Assert.True(scene.Holder.IsObjectiveCompleted(scene.Objective(scene.Intro, "fetch"), scene.Intro));
		}

		private sealed class CountObjective : QuestObjectiveByStep
		{
			public int Value;

			/// <summary>
			/// A fixed goal of 5 with a settable count, so the progress part of the description is
			/// easy to predict.
			/// </summary>
			public override (int value, int goal) GetCurrentProgress() => (Value, 5);
		}

		[Fact]
		public void ObjectiveDescriptionsEndWithTheirProgress()
		{
			var plain = QuestScene.NewObjective("plain", "Walk");
			var counted = QuestScene.NewObjective<CountObjective>("count", "Beat foes");
			counted.Value = 2;

			// Without progress the description still ends with a space after the text; counted
			// objectives end with "(value/goal)".
			Assert.Equal("Walk ", plain.GetDescription());
			Assert.Equal("Beat foes (2/5)", counted.GetDescription());
		}
	}
}
