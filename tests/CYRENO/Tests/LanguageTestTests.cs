using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using Japanese.VirtualKeyboards;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.CYRENO.TestRunner
{
	/// <summary>The language-test core: the question kinds made for each entry, the test's order and retries, its result.</summary>
	public class LanguageTestTests
	{
		private static void AssertAnswerable(TestQuestion question)
		{
			string answer = question.Answer.GetFirstAnswer();
			Assert.True(question.Answer.IsCorrect(answer) && !question.Answer.IsCorrect("") && question.Statement != null, question.GetType().Name);
			if (question.Answer is MultipleChoiceAnswer choices)
				Assert.True(choices.Choices.Distinct().Count() == choices.Choices.Length && choices.Choices.Contains(answer), string.Join(",", choices.Choices));
		}

		[Fact]
		public void EachQuestionKindIsMadeForTheEntriesItFitsWithItsStatementAndAnswer()
		{
			using var scene = new TestScene();
			var data = scene.Data;
			foreach (var form in data.Forms.Value)
				data.ConjugationSaved.Unlock(form, false);
			var words = data.WordsSaved.GetWords();
			var (kanji, kana, sentences, forms) = (data.WordsSaved.GetUnlockedKanjisDictionary(), data.WordsSaved.GetCharKanaUnlocked(),
				data.Sentences.GetUnlockedExempleSentences(), data.ConjugationSaved.GetUnlockedFormsForTest());
			TestQuestion[] Make(TestQuestionType kind) => JapaneseTestGenerationUtils.GenerateOneQuestionPerEntries(new FocusVocabularyTestConfig(20, null, new[] { kind }),
				words, words, kanji, sentences, kana, data.Dictionaries, forms);

			var kinds = new (TestQuestionType, Type, string, string)[]
			{
				(TestQuestionType.WordReadingMultiple, typeof(WordReadingMultipleChoiceQuestion), "東京", "とうきょう"),
				(TestQuestionType.WordReadingAmongWordsMultiple, typeof(WordReadingAmongOtherWordsMultipleChoiceQuestion), "東京", "とうきょう"),
				(TestQuestionType.WordFromMeaningMultiple, typeof(WordFromMeaningMultipleChoiceQuestion), "東京", "東京"),
				(TestQuestionType.KanjiFromReadingMultiple, typeof(KanjiFromReadingMultipleChoiceQuestion), "東京", "東京"),
				(TestQuestionType.MissingWordReadingFromContextMultiple, typeof(MissingWordReadingFromContextMultipleChoiceQuestion), "東京", "とうきょう"),
				(TestQuestionType.WordReadingOpen, typeof(WordReadingOpenQuestion), "東京", "とうきょう"),
				(TestQuestionType.WordReadingFromMeaningOpen, typeof(WordReadingFromMeaningOpenQuestion), "行きます", "いきます"),
				(TestQuestionType.WordReadingFromAudioOpen, typeof(WordReadingFromAudioOpenQuestion), "コーヒー", "コーヒー"),
				(TestQuestionType.ConjugateOpen, typeof(ConjugationOpenQuestion), null, null),
				(TestQuestionType.PutSentenceInCorrectOrder, typeof(PutSentenceInCorrectOrderQuestion), "私", "私は東京に行きます。"),
			};
			foreach (var (kind, type, word, answer) in kinds)
			{
				var questions = Make(kind);
				Assert.Contains(questions, q => q.GetType() == type);
				Assert.All(questions, AssertAnswerable);
				// A kind that does not fit an entry (grammar, no kanji, no conjugation) falls back to the sentence order.
				Assert.All(questions, q => Assert.True(q.GetType() == type || q is PutSentenceInCorrectOrderQuestion));
				if (word != null)
					Assert.Equal(answer, questions.First(q => q.GetType() == type && q.Topic.ToString() == word).Answer.GetFirstAnswer());
			}
			var conjugation = Make(TestQuestionType.ConjugateOpen).OfType<ConjugationOpenQuestion>().First();
			Assert.Contains(conjugation.Answer.GetFirstAnswer(), ((DictionaryEntry)conjugation.Topic).ConjugableEntry.ConjugatedFormsDict.Values.Select(w => w.Reading));

			// Without an example sentence, from an image, from a katakana reading, a particle in its sentence.
			var (tokyo, coffee, machida) = (data.Words.Get("K00300"), data.Words.Get("K00200"), data.Words.Get("K00301"));
			var direct = new TestQuestion[] { new WordReadingWithoutExempleOpenQuestion(tokyo), new WordReadingFromMeaningWithoutExempleOpenQuestion(tokyo),
				new WordReadingWithoutExempleMultipleChoiceQuestion(4, tokyo, kana), new WordFromMeaningWithoutExempleMultipleChoiceQuestion(4, tokyo, words, kanji, data.Dictionaries),
				new WordFromImageMultipleChoiceQuestion(4, tokyo, words, kanji) };
			Assert.Equal(new[] { "とうきょう", "とうきょう", "とうきょう", "東京", "東京" }, direct.Select(q => q.Answer.GetFirstAnswer()));
			Assert.All(direct, AssertAnswerable);
			var katakana = new KatakanaFromReadingMultipleChoiceQuestion(4, coffee, sentences.First(s => s.Key == "2"), "コーヒカキ".ToHashSet(), data.Dictionaries);
			AssertAnswerable(katakana);
			Assert.Contains("こーひー", ((TextQuestionStatement)katakana.Statement).Text);
			Assert.All(((MultipleChoiceAnswer)katakana.Answer).Choices, c => Assert.Equal(3, c.Zip("コーヒー", (a, b) => a == b).Count(same => same) + (c == "コーヒー" ? -1 : 0)));
			// 町 and 田 look alike (the kanjidex's similar column): the wrong choices swap them.
			var kanjiQuestion = new KanjiFromReadingMultipleChoiceQuestion(4, machida, data.Sentences.Get("4"), kanji, data.Dictionaries);
			Assert.Equal(new[] { "町田", "町町", "田田", "田町" }.OrderBy(c => c), ((MultipleChoiceAnswer)kanjiQuestion.Answer).Choices.OrderBy(c => c));
			Assert.Contains("まちだ", ((TextQuestionStatement)kanjiQuestion.Statement).Text);
			var particle = new ParticleInSentenceMultipleChoiceQuestion(4, data.Words.Get("K00004"), words, sentences.First(s => s.Key == "1"), data.Dictionaries);
			AssertAnswerable(particle);
			Assert.Contains("に", ((MultipleChoiceAnswer)particle.Answer).Choices);

			// Listening kinds are left out for the hearing impaired; conjugations need enough forms of the word's type.
			AccessibilityOptions.Instance.HearingImpairedMode.SetValue(true);
			try
			{
				Assert.All(Make(TestQuestionType.WordReadingFromAudioOpen), q => Assert.IsType<PutSentenceInCorrectOrderQuestion>(q));
			}
			finally
			{
				AccessibilityOptions.Instance.HearingImpairedMode.SetValue(false);
			}
			var iAdjectiveForms = forms.Where(f => f.ConjugableType == data.IAdjective).ToArray();
			Assert.False(JapaneseTestGenerationUtils.IsElligibleForConjugationExercice(data.Words.Get("K00191"), iAdjectiveForms.Take(3).ToHashSet()));
			Assert.True(JapaneseTestGenerationUtils.IsElligibleForConjugationExercice(data.Words.Get("K00191"), iAdjectiveForms.Take(4).ToHashSet()));
		}

		[Fact]
		public void ATestAsksItsQuestionsInRandomOrderUntilRightOrOutOfRetriesAndSumsItsResult()
		{
			using var data = new GameData().Start();
			TestQuestion Question(string key) => new WordReadingWithoutExempleOpenQuestion(data.Words.Get(key));
			var (me, tokyo, coffee) = (Question("K00101"), Question("K00300"), Question("K00200"));
			Assert.True(Enumerable.Range(0, 30).Select(_ => new Quiz(0, me, tokyo, coffee).NextQuestion()).Distinct().Count() > 1);

			var twice = new WordReadingFromMeaningWithoutExempleOpenQuestion(data.Words.Get("K00101"));
			var test = new Quiz(1, me, tokyo, coffee, twice);
			// Four seconds a character of the answer: わたし, とうきょう, コーヒー, わたし.
			Assert.Equal(4 * (3 + 5 + 4 + 3), test.GetDurationSeconds());
			Assert.False(test.AnswerCurrentQuestion("わたし"));
			var asked = new List<TestQuestion>();
			for (var question = test.NextQuestion(); question != null; question = test.NextQuestion())
			{
				// A question just missed comes back after another one, unless it is the last left.
				Assert.True(asked.LastOrDefault() != question || asked.Distinct().Count(q => q.CorrectAnswerCount == 0 && q.WrongAnswerCount < 2) == 1);
				asked.Add(question);
				test.AnswerCurrentQuestion(question == coffee || question == twice ? question.Answer.GetFirstAnswer() : "x");
			}
			// One retry: the second wrong answer closes a question.
			Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { me, tokyo, coffee, twice }.Select(q => asked.Count(a => a == q)));
			Assert.Equal((4, 4), (test.GetUniqueQuestionFinishedCount(), test.GetWrongAnswersCount()));

			var result = new LanguageTestResult(test);
			Assert.Equal((4, 6, 2), (result.TotalQuestions, result.AnsweredQuestions, result.CorrectAnswersCount));
			// Two questions on 私 give one topic, missed although one of them was right.
			Assert.Equal(3, result.AnsweredTopics.Length);
			Assert.True(result.MadeMistakeOn(twice.Topic) && result.MadeMistakeOn(tokyo.Topic) && !result.MadeMistakeOn(coffee.Topic));
		}

		[Fact]
		public void TheKanjiPuzzleTestEndsAtItsFirstMistake()
		{
			using var scene = new TestScene();
			var root = new GameObject("Puzzle");
			root.SetActive(false);
			var test = root.AddComponent<TestDataContainer>();
			var setter = TestScene.Add<KanjiPuzzleTestSetter>(root, ("_wordKeys", new[] { "K00101", "K00076" }), ("_dictionary", scene.Data.Words),
				("_wordSaveData", scene.Data.WordsSaved));
			root.SetActive(true);
			PlayerLoop.RunFrames(1);
			// Picked among the single-kanji words found (私, 町, 区), by their image.
			var questions = test.CurrentTest.Value.GetQuestions();
			Assert.All(questions, q => Assert.IsType<WordFromImageMultipleChoiceQuestion>(q));
			Assert.All(questions, q => Assert.Subset(new HashSet<string> { "私", "町", "区" }, ((MultipleChoiceAnswer)q.Answer).Choices.ToHashSet()));
			bool finished = false;
			test.OnTestFinished.Subscribe(_ => finished = true);
			test.StartTest();
			test.AnswerCurrentQuestion("x");
			test.GoToNextQuestion();
			Assert.True(finished && ((WordImageKanjiPuzzleTest)test.CurrentTest.Value).IsFailed());
			UnityEngine.Object.Destroy(root);
		}

		[Fact]
		public void TheAnswerFieldIsFocusedAndConvertsRomajiToTheKanaOfEachAnswer()
		{
			using var scene = new TestScene().WithTestScreen();
			var field = TestScene.Child(scene.Find("Content"), "Field");
			field.SetActive(false);
			var input = field.AddComponent<TMP_InputField>();
			field.AddComponent<InputFieldRomajiToKanaConverter>();
			field.AddComponent<InputRomajiConverterTogglerAccordingToTestedEntry>();
			field.AddComponent<InputFieldAutoActivatorOnTestQuestionStarted>();
			bool option = GameOptions.Instance.AutoSelectInputFieldForTests.Value;
			GameOptions.Instance.AutoSelectInputFieldForTests.SetValue(true);
			try
			{
				field.SetActive(true);
				scene.Current.SetValue(new Quiz(0, new WordReadingWithoutExempleOpenQuestion(scene.Data.Words.Get("K00101")),
					new WordReadingWithoutExempleOpenQuestion(scene.Data.Words.Get("K00200"))));
				scene.Screen.Open();
				PlayerLoop.RunFrames(3);
				Assert.True(input.isFocused);
				input.text = "ko";
				Assert.Equal(scene.Test.CurrentQuestion.Value.Answer.GetFirstAnswer()[0].IsKatakana() ? "コ" : "こ", input.text);
				scene.Answer(true);
				input.DeactivateInputField();
				scene.Click("Next");
				PlayerLoop.RunFrames(2);
				Assert.True(input.isFocused);
				Assert.Equal("", input.text);
				input.text = "ko";
				Assert.Equal(scene.Test.CurrentQuestion.Value.Answer.GetFirstAnswer()[0].IsKatakana() ? "コ" : "こ", input.text);
			}
			finally
			{
				GameOptions.Instance.AutoSelectInputFieldForTests.SetValue(option);
			}
			// What a keyboard submits: cut to the answer's length, a last romaji n as the kana of the first character.
			Assert.Equal(new[] { "かん", "カン", "わたし", "" }, new[] { ("かn", 0), ("カN", 0), ("わたしわ", 3), ("", 3) }
				.Select(t => TestInputValidationUtils.InputSafePostProcess(t.Item1, t.Item2)));
		}
	}
}
