using System.IO;
using System.Linq;
using Graph;
using Popups.Views;
using Tests.Popups;
using Tests.Quests;
using Tools;
using UnityEngine;
using Xunit;
using static LearningStatus;

namespace Tests.CYRENO.Words
{
	public class SpacedRepetitionTests
	{
		[Fact]
		public void WordsAreLearntReviewedSavedAndPickedForTheDailyReview()
		{
			string path, slot;
			using (var scene = new WordsScene().Start())
			{
				(path, slot) = (scene.Save.DataPath, scene.Slot);
				var learning = scene.Learning;
				learning.AddNewWord("K00101", true);
				// A name out of the numbered words has no due date.
				learning.AddNewWord("Kinoko", true);
				Assert.Equal(New | ToReview | ToReviewToday, learning.GetLearningStatus("K00101"));
				Assert.Equal(NotDiscovered, learning.GetLearningStatus("Kinoko"));

				// Reviewed at once: due again a day later (mastery 1); a review before that is not recorded.
				learning.NotifySuccess("K00101", true, true);
				learning.NotifySuccess("K00101", false, true);
				Assert.Equal((Learning, 1, 1), (learning.GetLearningStatus("K00101"), learning.GetMasteryLevel("K00101"), learning.Get("K00101").HistoryCount));
				Assert.InRange(learning.GetClosestReviewDeadline().TotalHours, 23.9, 24);
				Assert.True(File.Exists(Path.Combine(scene.Save.SlotFolder(slot), "D", "d_2.data")));
				Assert.Equal(new[] { "D/d_2.data" }, learning.ReadData(slot).Keys);

				// Mastered over a month; failed twice since its last success; learnt today.
				scene.WriteLearningWords(WordsScene.Word("K00001", 40, (1, true), (3, true), (7, true), (15, true), (31, true)),
					WordsScene.Word("K00004", 10, (1, true), (3, false), (5, false)), WordsScene.Word("K00048", 0));
			}

			// The options live in the prefs of the scene's data folder.
			using (var next = new WordsScene(path))
			{
				GameOptions.Instance.NumberOfReviewPerDay.Value = 2;
				next.Start();
				var learning = next.Learning;
				Assert.Equal(slot, next.Slot);
				Assert.Equal(4, learning.Count);
				Assert.Equal(Mastered, learning.GetLearningStatus("K00001"));
				Assert.Equal(5, learning.GetMasteryLevel("K00001"));
				// The difficult word past its due date is today's review; the word learnt today is new.
				Assert.Equal(Learning | Difficult | ToReview | ToReviewToday, learning.GetLearningStatus("K00004"));
				Assert.Equal(New, learning.Get("K00048").GetHighestPriorityLearnStatus());
				Assert.Equal(2, learning.GetWordsToReviewTodayTotalCount());
				Assert.Equal(new[] { "K00048", "K00004", "K00101", "K00001" }, learning.GetWordsByReviewDeadline().Select(w => w.Key).ToArray());

				// The pie chart: mastered, learning, difficult, to review today, new, not discovered.
				var chart = next.Object("Mastery");
				var pie = chart.AddComponent<PieChartDataContainer>();
				WordsScene.Add<JapaneseMasteryGeneralGraphView>(chart, ("_wordsWithDueDate", learning), ("_wordDictionary", next.Data.Words), ("_library", WordsScene.Library()));
				chart.SetActive(true);
				Assert.Equal(new double[] { 1, 1, 0, 1, 1, 7 }, pie.Data.Value.Select(s => s.Value).ToArray());
				Assert.Equal("Mastered", pie.Data.Value[0].Material.name);

				// Two words learnt today reach the limit: the sensei's rest advice, once a day.
				var popup = new PopupPrefab();
				var warning = next.Object("Warning");
				WordsScene.Add<LearntTooMuchWarningDisplayer>(warning, ("_learningWordSavedData", learning), ("_warningPopup", popup.Blueprint),
					("_warningDescription", GameText.FromText("#VALUE words today: rest!")), ("_quitTheGame", GameText.FromText("Quit")),
					("_wordCountStyle", "Count"), ("_continueToPlay", GameText.FromText("Continue")), ("_exitGamePopup", popup.Blueprint));
				warning.SetActive(true);
				PlayerLoop.RunFrames(2);
				Assert.False(learning.CanShowRestAdvicePopup());
				Assert.Equal("<style=Count>2</style> words today: rest!", Object.FindObjectOfType<DescriptionTextView>().GetComponent<TMPro.TMP_Text>().text);
				Assert.False(learning.CanShowRestAdvicePopup());

				// The quest objective of 073 counts the words of the prefecture, or of its groups, unlocked.
				next.Reload(next.Data.WordLessons[0]);
				var objective = QuestScene.NewObjective<LearnWordsFromPrefectureObjective>("words", "Learn the words of Tokyo");
				SerializedFields.Set(objective, "_prefecture", 1);
				SerializedFields.Set(objective, "_wordSavedData", next.Words);
				SerializedFields.Set(objective, "_groups", new int[0]);
				Assert.Equal("Learn the words of Tokyo (4/8)", objective.GetDescription());
				SerializedFields.Set(objective, "_groups", new[] { 2 });
				Assert.Equal("Learn the words of Tokyo (0/4)", objective.GetDescription());
			}
		}
	}
}
