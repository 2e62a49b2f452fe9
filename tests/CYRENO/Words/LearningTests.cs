using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Achievements;
using Badges;
using Graph;
using Notification.Engine;
using Notification.Model;
using Popups.Views;
using Tests.Achievements;
using Tests.Popups;
using Tests.Quests;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LearningStatus;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class LearningTests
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
				Assert.Equal((New | ToReview | ToReviewToday, NotDiscovered), (learning.GetLearningStatus("K00101"), learning.GetLearningStatus("Kinoko")));

				// Reviewed at once: due again a day later (mastery 1); a review before that is not recorded.
				learning.NotifySuccess("K00101", true, true);
				learning.NotifySuccess("K00101", false, true);
				Assert.Equal((Learning, 1, 1), (learning.GetLearningStatus("K00101"), learning.GetMasteryLevel("K00101"), learning.Get("K00101").HistoryCount));
				Assert.InRange(learning.GetClosestReviewDeadline().TotalHours, 23.9, 24);
				Assert.True(File.Exists(Path.Combine(scene.Save.SlotFolder(slot), "D", "d_2.data")));
				// A success on a name that cannot be learnt records nothing.
				learning.NotifySuccess("Kinoko", true, true);
				Assert.Equal((1, NotDiscovered), (learning.Count, learning.GetLearningStatus("Kinoko")));

				// Mastered over a month; failed twice since its last success; learnt today.
				scene.WriteLearningWords(Word("K00001", 40, (1, true), (3, true), (7, true), (15, true), (31, true)),
					Word("K00004", 10, (1, true), (3, false), (5, false)), Word("K00048", 0));
			}

			// The options live in the prefs of the scene's data folder.
			using (var next = new WordsScene(path))
			{
				GameOptions.Instance.NumberOfReviewPerDay.Value = 2;
				next.Start();
				var learning = next.Learning;
				Assert.Equal((4, Mastered, 5), (learning.Count, learning.GetLearningStatus("K00001"), learning.GetMasteryLevel("K00001")));
				// The difficult word past its due date is today's review; the word learnt today is new.
				Assert.Equal(Learning | Difficult | ToReview | ToReviewToday, learning.GetLearningStatus("K00004"));
				Assert.Equal((New, 2), (learning.Get("K00048").GetHighestPriorityLearnStatus(), learning.GetWordsToReviewTodayTotalCount()));
				Assert.Equal(new[] { "K00048", "K00004", "K00101", "K00001" }, learning.GetWordsByReviewDeadline().Select(w => w.Key).ToArray());

				// The pie chart: mastered, learning, difficult, to review today, new, not discovered.
				var chart = next.Object("Mastery");
				var pie = chart.AddComponent<PieChartDataContainer>();
				Add<JapaneseMasteryGeneralGraphView>(chart, ("_wordsWithDueDate", learning), ("_wordDictionary", next.Data.Words), ("_library", Library()));
				chart.SetActive(true);
				Assert.Equal(new double[] { 1, 1, 0, 1, 1, 8 }, pie.Data.Value.Select(s => s.Value));
				Assert.Equal("Mastered", pie.Data.Value[0].Material.name);

				// Two words learnt today reach the limit: the sensei's rest advice, once a day.
				var popup = new PopupPrefab("RestAdvice");
				var warning = next.Object("Warning");
				Add<LearntTooMuchWarningDisplayer>(warning, ("_learningWordSavedData", learning), ("_warningPopup", popup.Blueprint),
					("_warningDescription", GameText.FromText("#VALUE words today: rest!")), ("_quitTheGame", GameText.FromText("Quit")),
					("_wordCountStyle", "Count"), ("_continueToPlay", GameText.FromText("Continue")), ("_exitGamePopup", popup.Blueprint));
				warning.SetActive(true);
				PlayerLoop.RunFrames(2);
				Assert.Equal("<style=Count>2</style> words today: rest!", UnityEngine.Object.FindObjectsOfType<DescriptionTextView>().Single(d => d.GetComponentInParent<global::Popups.PopupModelContainer>().name.StartsWith("RestAdvice")).GetComponent<TMPro.TMP_Text>().text);
				Assert.False(learning.CanShowRestAdvicePopup());

				// The quest objective of 073 counts the words of the prefecture, or of its groups, unlocked.
				next.Reload(next.Data.WordLessons[0]);
				var objective = QuestScene.NewObjective<LearnWordsFromPrefectureObjective>("words", "Learn the words of Tokyo");
				SerializedFields.Set(SerializedFields.Set(objective, "_prefecture", 1), "_wordSavedData", next.Words);
				Assert.Equal("Learn the words of Tokyo (5/9)", objective.GetDescription());
				SerializedFields.Set(objective, "_groups", new[] { 2 });
				Assert.Equal("Learn the words of Tokyo (0/4)", objective.GetDescription());
			}
		}

		/// <summary>A phone's notification back end in place of 085's dummy: what is scheduled, by id.</summary>
		private sealed class Phone : INotificationManager, IDisposable
		{
			private sealed record Notice(string Id, string Text) : INotification;
			public readonly Dictionary<string, (string Text, DateTime FireTime)> Scheduled = new Dictionary<string, (string, DateTime)>();
			private readonly object _dummy = SerializedFields.Get(NotificationManager.Instance, "_plateformManager");

			public Phone() => SerializedFields.Set(NotificationManager.Instance, "_plateformManager", this);
			public void Dispose() => SerializedFields.Set(NotificationManager.Instance, "_plateformManager", _dummy);
			public INotification CreateNotification(string title, string text, string smallIcon, string largeIcon, string id = null,
				string subtitle = null, string categoryIdentifier = null, string threadIdentifier = null, string data = null) => new Notice(id, text);
			public string Schedule(INotification notification, INotificationChannel channel, DateTime fireTime)
				=> (Scheduled[((Notice)notification).Id] = (((Notice)notification).Text, fireTime)).Text;
			public void CancelNotification(string id) => Scheduled.Remove(id);
			public void CancelAll() => Scheduled.Clear();
			public void Init(INotificationChannel[] channels) { }
			public void Reschedule(string id, INotification notification, INotificationChannel channel, DateTime fireTime) { }
			public LastNotificationModel GetLastNotificationData() => null;
			public void AskForUserPermission() { }
			public bool HasUserConsent() => true;
		}

		[Fact]
		public void TheDailySmartReviewTestsTheWordsDueThenReschedulesThem()
		{
			using var phone = new Phone();
			using var scene = new WordsScene().Start().Learnt();
			var learning = scene.Learning;
			var start = DateTime.Now;
			// The HUD: the badge of reviews to do, the notifications, the time to the next review.
			var hud = scene.Object("Hud");
			var badge = ScriptableObject.CreateInstance<SimpleBadgeData>();
			Add<SmartTestBadgeDataHandler>(hud, ("_badgeData", badge), ("_savedWordData", learning), ("_srsData", SerializedFields.Get(learning, "_srsData")));
			Add<SmartTestNotificationHandler>(hud, ("_channel", ScriptableObject.CreateInstance<NotificationChannelData>()), ("_wordSavedData", learning),
				("_title", GameText.FromText("Review")), ("_message", GameText.FromText("Time to review")), ("_messageWithWord", GameText.FromText("Review #VALUE")));
			var nextReview = scene.Object("NextReview", hud).AddComponent<TMPro.TextMeshProUGUI>();
			Add<NextReviewTimeTextView>(nextReview.gameObject, ("_wordsDueDate", learning), ("_currentLanguage", scene.Data.Localization.CurrentLanguage));
			hud.SetActive(true);
			PlayerLoop.RunFrames(3);

			// Three words to review today (the new one too), ten questions a test: one test to do.
			Assert.Equal((3, 1), (learning.GetWordsToReviewTodayTotalCount(), badge.Property.Value));
			Assert.Equal("", nextReview.text);
			// Due words: a day after the start, about the most overdue word; the reminder a day later.
			Assert.Equal("Review は", phone.Scheduled["smartTest"].Text);
			Assert.Equal(start.AddDays(1), phone.Scheduled["smartTest"].FireTime, TimeSpan.FromSeconds(1));
			Assert.Equal(start.AddDays(2), phone.Scheduled["smartTestReminder"].FireTime, TimeSpan.FromSeconds(1));

			// The smart-test button makes the test of the words due; the test screen runs it.
			var button = scene.Object("SmartTestButton");
			var variable = ScriptableObject.CreateInstance<LanguageTestVariable>();
			Add<SmartTestGenerator>(button, ("_wordsDueDate", learning), ("_wordDictionary", scene.Data.Words), ("_wordSavedData", scene.Words),
				("_exempleSentences", scene.Data.Sentences), ("_dictionaries", scene.Data.Dictionaries), ("_conjugationSavedData", scene.Data.ConjugationSaved));
			Add<TestGeneratorButton>(button, ("_currentTestVariable", variable));
			var screen = scene.Object("TestScreen");
			var test = screen.AddComponent<TestDataContainer>();
			Add<TestElementsDueDateUpdater>(screen, ("_wordsDueDate", learning));
			screen.AddComponent<TestResultSaver>();
			Add<SmartTestCountSaver>(screen, ("_smartTestSavedData", scene.SmartTests));
			button.SetActive(true);
			screen.SetActive(true);
			PlayerLoop.RunFrames(1);
			// Question kinds and sentences are drawn at random: a draw that passes over sentence 4, whose group
			// blocks give the kinds that quote the word no word.
			UnityEngine.Random.InitState(1);
			button.GetComponent<Button>().onClick.Invoke();
			var smartTest = Assert.IsType<SmartTest>(variable.Value);
			Assert.Equal(new[] { "K00004", "K00048", "K00101" }, smartTest.GetQuestions().Select(q => ((DictionaryEntry)q.Topic).Key).OrderBy(k => k));

			// は is missed once, the others answered right.
			test.SetTest(smartTest);
			test.StartTest();
			while (test.IsTestRunning)
			{
				var question = test.CurrentQuestion.Value;
				bool miss = ((DictionaryEntry)question.Topic).Key == "K00004" && question.WrongAnswerCount == 0;
				test.AnswerCurrentQuestion(miss ? "x" : question.Answer.GetFirstAnswer());
				test.GoToNextQuestion();
			}
			PlayerLoop.RunFrames(3);

			// Each word's delay doubles on success, halves on a miss: 行く and 私 gain a mastery level.
			Assert.NotNull(test.TestResult.Value);
			Assert.Equal(new[] { 1, 1, 2 }, new[] { "K00048", "K00004", "K00101" }.Select(k => learning.GetMasteryLevel(k)));
			Assert.InRange(learning.GetClosestReviewDeadline().TotalHours, 2.99, 3);
			Assert.Equal(4, learning.ReadData(scene.Slot)["D/d_0.data"].W.Single(w => w.K == "K00004").S.Length);
			Assert.Equal((1, 1), (scene.SmartTests.SmartTestCount, scene.SmartTests.ReadData(scene.Slot).S));
			// Nothing left today: no badge, the notification at the next due date.
			Assert.Equal((0, 0), (learning.GetWordsToReviewTodayTotalCount(), badge.Property.Value));
			Assert.Equal(("Review は", 3), (phone.Scheduled["smartTest"].Text, Math.Round((phone.Scheduled["smartTest"].FireTime - DateTime.UtcNow).TotalHours)));
			nextReview.gameObject.SetActive(false);
			nextReview.gameObject.SetActive(true);
			Assert.Matches("^Next review in 2:59:5\\d$", nextReview.text);
		}

		[Fact]
		public void SmartTestsMasteredAndUnlockedWordsUnlockTheirAchievementsAtTheirGoal()
		{
			using var scene = new WordsScene().Start();
			// です, four times right, is due its review that masters it.
			scene.WriteLearningWords(Word("K00001", 20, (1, true), (3, true), (5, true), (9, true)));
			scene.Reload();
			var smartTests = AchievementScene.NewAchievement<SmartTestPerformedAchievementData>("smart_tests");
			var mastered = AchievementScene.NewAchievement<WordMasteryAchievementData>("first_mastered");
			var unlocked = AchievementScene.NewAchievement<WordUnlockAchievementData>("three_words");
			foreach (var (achievement, goal, data) in new (AchievementWithProgressData, int, (string, object))[] { (smartTests, 2, ("_savedData", scene.SmartTests)),
				(mastered, 1, ("_wordSavedData", scene.Learning)), (unlocked, 3, ("_wordSavedData", scene.Words)) })
			{
				SerializedFields.Set(achievement, "_maxValue", goal);
				SerializedFields.Set(achievement, data.Item1, data.Item2);
				var unlocker = scene.Object("Unlocker " + achievement.Key);
				Add<AchievementWithProgressUnlocker>(unlocker, ("_achievement", achievement), ("_achievementSavedData", scene.Achievements.Holder));
				unlocker.SetActive(true);
			}
			var holder = scene.Achievements.Holder;
			scene.Achievements.List.SetValue(scene.Achievements.List.Value.Concat(new AchievementData[] { smartTests, mastered, unlocked }).ToArray());
			PlayerLoop.RunFrames(40);
			bool[] Unlocked() => new AchievementData[] { smartTests, mastered, unlocked }.Select(holder.IsUnlocked).ToArray();
			Assert.Equal(new[] { false, false, false }, Unlocked());

			scene.SmartTests.IncrementSmartTest(1);
			scene.Words.UnlockWord("K00101", false);
			scene.Words.UnlockWord("K00004", false);
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { false, false, false }, Unlocked());

			scene.SmartTests.IncrementSmartTest(1);
			scene.Learning.NotifySuccess("K00001", true, true);
			scene.Words.UnlockWord("K00048", false);
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { true, true, true }, Unlocked());
			Assert.Equal(new[] { "smart_tests", "first_mastered", "three_words" }, holder.ReadData(scene.Slot).K);
		}
	}
}
