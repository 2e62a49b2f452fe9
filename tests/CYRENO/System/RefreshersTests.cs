/*
 * Checks the daily-review refresher and the dakuten refresher against the loaded game tables and a
 * save scene, then the replay generator for the current test. The review refresher is driven by
 * OnApplicationFocus messages sent by hand, and the dakuten refresher by lesson completion, each
 * checked after a frame. The replay test builds a focus test and a smart test in turn and checks
 * what GenerateTest returns for each.
 */
using System.Linq;
using Main;
using SaveSystem;
using Tests.SaveSystem;
using Tools;
using UnityEngine;
using Xunit;
using static Tests.CYRENO.Systems.SystemScene;

namespace Tests.CYRENO.Systems
{
	/// <summary>
	/// Over the game's data tables: the daily review list refreshed when the game regains focus, the
	/// dakuten kana after their lesson, and the replay of the current test.
	/// </summary>
	public class RefreshersTests
	{
		[Fact]
		public void FocusRefreshesTheDailyReviewsAndTheDakutenLessonAddsTheDakutenKana()
		{
			using var data = new GameData().Start();
			using var save = new SaveScene();
			var srs = ScriptableObject.CreateInstance<SRSData>();
			// With no first delay, a word reviewed once is due at once.
			SerializedFields.Set(srs, "_initReviewDelaySec", 0L);
			SerializedFields.Set(data.LearningWords, "_srsData", srs);
			// The save list holds the name and the learning words, which save.Start loads.
			save.List.SetValue(new BasicSaveData[] { save.Name, data.LearningWords });
			var dakuten = ScriptableObject.CreateInstance<SingleTopicLessonData>();
			SerializedFields.Set(dakuten, "_key", "Dakuten");
			SerializedFields.Set(data.WordsSaved, "_dakutenLesson", dakuten);
			// The object stays inactive until both refreshers are wired.
			var go = save.NewObject("Refreshers", false);
			SerializedFields.Set(go.AddComponent(Dialogue.DialogueScene.GameType("DailyReviewRefresher")), "_learningWordsSavedData", data.LearningWords);
			var kana = go.AddComponent<DakutenRefresherAfterLesson>();
			Set(kana, ("_wordSavedData", data.WordsSaved), ("_lessons", data.LessonsSaved), ("_dakutenLesson", dakuten));
			go.SetActive(true);

			// Before the save is loaded, a focus changes nothing.
			go.SendMessage("OnApplicationFocus", true);
			save.Start();
			// This records one successful review of the word.
			data.LearningWords.NotifySuccess("K00101", true, false);
			PlayerLoop.RunFrames(1);
			// Reviewed once, it is due at once (no first delay), but today's list was made before.
			Assert.Equal(0, data.LearningWords.GetWordsToReviewTodayTotalCount());
			// Losing focus does not rebuild today's list; only regaining it does.
			go.SendMessage("OnApplicationFocus", false);
			Assert.Equal(0, data.LearningWords.GetWordsToReviewTodayTotalCount());
			go.SendMessage("OnApplicationFocus", true);
			Assert.Equal(1, data.LearningWords.GetWordsToReviewTodayTotalCount());

			// Unlocking the word unlocks its plain kana, but the voiced forms wait for their
			// lesson.
			data.WordsSaved.UnlockWord("K00004", false);
			Assert.True(data.WordsSaved.IsKanaUnlocked("は"));
			// Completing some other lesson adds no dakuten kana.
			data.LessonsSaved.CompleteLesson(data.WordLessons[3], false);
			PlayerLoop.RunFrames(1);
			Assert.False(data.WordsSaved.IsKanaUnlocked("ば"));
			// Only the configured dakuten lesson adds them, and it adds both the dakuten and the
			// handakuten forms.
			data.LessonsSaved.CompleteLesson(dakuten, false);
			PlayerLoop.RunFrames(1);
			Assert.True(data.WordsSaved.IsKanaUnlocked("ば"));
			Assert.True(data.WordsSaved.IsKanaUnlocked("ぱ"));
		}

		[Fact]
		public void TheReplayOfAFocusTestKeepsItsWordsAndCountAndASmartTestReplaysAsANewSmartTest()
		{
			using var data = new GameData().Start();
			foreach (var key in new[] { "K00101", "K00300", "K00048", "K00200" })
				data.WordsSaved.UnlockWord(key, false);
			var current = ScriptableObject.CreateInstance<LanguageTestVariable>();
			var go = new GameObject("Replay");
			var replay = go.AddComponent<CurrentTestReplayGenerator>();
			Set(replay, ("_currentTest", current), ("_wordsDueDate", data.LearningWords),
				("_wordDictionary", data.Words), ("_wordSavedData", data.WordsSaved), ("_exempleSentences", data.Sentences),
				("_dictionaries", data.Dictionaries), ("_conjugationSavedData", data.ConjugationSaved));

			// With no current test set, GenerateTest returns null.
			Assert.Null(replay.GenerateTest());
			var words = new[] { data.Words.Get("K00101"), data.Words.Get("K00200") };
			var allowed = new[] { TestQuestionType.WordReadingMultiple };
			// A focus test of two questions over two words, limited to one question type.
			var focus = FocusTestGenerationUtils.GenerateVocabularyTest(words, 2, allowed, data.WordsSaved, data.Sentences, data.Dictionaries, data.ConjugationSaved);
			current.SetValue(focus);
			// The replay is a new focus test that reuses the same word and question-type arrays by
			// reference and keeps the question count.
			var again = Assert.IsType<FocusVocabularyTest>(replay.GenerateTest());
			Assert.NotSame(focus, again);
			Assert.Same(words, again.Config.WordsToTest);
			Assert.Equal(2, again.Config.NQuestions);
			Assert.Same(allowed, again.Config.AllowedQuestions);

			// A smart test replays as a new SmartTest.
			current.SetValue(SmartTestGenerationUtils.GenerateTest(data.WordsSaved, data.Dictionaries, data.ConjugationSaved, data.Sentences, data.LearningWords, data.Words));
			Assert.IsType<SmartTest>(replay.GenerateTest());
			Object.Destroy(go);
		}
	}
}
