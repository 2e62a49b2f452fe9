using System;
using System.Collections.Generic;
using System.Linq;
using Badges;
using Notification.Engine;
using Notification.Model;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class SmartTestTests
	{
		/// <summary>The notification back end of a phone in place of 085's dummy one: what is scheduled, by id.</summary>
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
			// The HUD: the badge of reviews to do, the two notifications, the time to the next review.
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
			Assert.Equal("Review は", phone.Scheduled["smartTest"].Text);
			Assert.Equal(DateTime.UtcNow.AddHours(3), phone.Scheduled["smartTest"].FireTime, TimeSpan.FromSeconds(5));
			nextReview.gameObject.SetActive(false);
			nextReview.gameObject.SetActive(true);
			Assert.Matches("^Next review in 2:59:5\\d$", nextReview.text);
		}
	}
}
