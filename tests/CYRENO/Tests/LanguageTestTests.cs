/*
 * Checks the language-test core: which question each kind yields for the entries of a test scene,
 * what it asks and accepts, the order, retries, duration and result of a Quiz, the kanji puzzle
 * test that ends at its first miss, and the answer field that is focused and turns romaji into
 * kana. Each fact builds its own scene or game data in a using declaration. The shared options a
 * fact changes (hearing impaired mode, auto-selection of the input field) are set back within that
 * fact. AssertAnswerable is the common check that generated and hand-built questions pass.
 */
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
		/// <summary>
		/// A question passes when its first answer is accepted, the empty string is not, and it has
		/// a statement. A multiple-choice answer must also list distinct choices that include that
		/// first answer, so a repeated distractor or a missing right choice fails with the choices
		/// printed.
		/// </summary>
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
			// Unlocking every form first lets GetUnlockedFormsForTest return them all, which the
			// conjugation questions and the eligibility checks at the end rely on.
			foreach (var form in data.Forms.Value)
				data.ConjugationSaved.Unlock(form, false);
			var words = data.WordsSaved.GetWords();
			var (kanji, kana, sentences, forms) = (data.WordsSaved.GetUnlockedKanjisDictionary(), data.WordsSaved.GetCharKanaUnlocked(),
				data.Sentences.GetUnlockedExempleSentences(), data.ConjugationSaved.GetUnlockedFormsForTest());
			// Make allows only the given kind in the config, so any question of another type in
			// its output is the fallback that the loop tolerates.
			TestQuestion[] Make(TestQuestionType kind) => JapaneseTestGenerationUtils.GenerateOneQuestionPerEntries(new FocusVocabularyTestConfig(20, null, new[] { kind }),
				words, words, kanji, sentences, kana, data.Dictionaries, forms);

			// Each kind, on the entries it fits (the others fall back to the sentence order), with the answer of one entry.
			foreach (var (kind, type, word, answer) in new (TestQuestionType, Type, string, string)[] {
				(TestQuestionType.WordReadingMultiple, typeof(WordReadingMultipleChoiceQuestion), "東京", "とうきょう"),
				(TestQuestionType.WordReadingAmongWordsMultiple, typeof(WordReadingAmongOtherWordsMultipleChoiceQuestion), "東京", "とうきょう"),
				(TestQuestionType.WordFromMeaningMultiple, typeof(WordFromMeaningMultipleChoiceQuestion), "東京", "東京"),
				(TestQuestionType.KanjiFromReadingMultiple, typeof(KanjiFromReadingMultipleChoiceQuestion), "東京", "東京"),
				(TestQuestionType.MissingWordReadingFromContextMultiple, typeof(MissingWordReadingFromContextMultipleChoiceQuestion), "東京", "とうきょう"),
				(TestQuestionType.WordReadingOpen, typeof(WordReadingOpenQuestion), "東京", "とうきょう"),
				(TestQuestionType.WordReadingFromMeaningOpen, typeof(WordReadingFromMeaningOpenQuestion), "行きます", "いきます"),
				(TestQuestionType.WordReadingFromAudioOpen, typeof(WordReadingFromAudioOpenQuestion), "コーヒー", "コーヒー"),
				(TestQuestionType.ConjugateOpen, typeof(ConjugationOpenQuestion), "行きます", null),
				(TestQuestionType.PutSentenceInCorrectOrder, typeof(PutSentenceInCorrectOrderQuestion), "私", "私は東京に行きます。") })
			{
				var questions = Make(kind);
				// Entries a kind does not fit get a sentence-order question instead, so that type
				// is accepted next to the expected one.
				Assert.All(questions, q => Assert.True(q.GetType() == type || q is PutSentenceInCorrectOrderQuestion));
				Assert.All(questions, AssertAnswerable);
				// First throws when the kind made no question whose topic prints as the word,
				// which also fails the fact.
				var question = questions.First(q => q.GetType() == type && q.Topic.ToString() == word);
				// A null expected answer, in the conjugation row, is worked out instead. It is the
				// entry conjugated into the form the generator picked for this question, taken as
				// a reading.
				Assert.Equal(answer ?? ((DictionaryEntry)question.Topic).ConjugableEntry.GetConjugatedWord(((ConjugationOpenQuestion)question).ConjugationFormData).Reading,
					question.Answer.GetFirstAnswer());
			}

			// Without example sentence, from an image, from a katakana reading (look-alikes of one kana and the word reordered), from a kanji
			// reading (町 and 田 look alike in the kanjidex), a particle in its sentence.
			var (tokyo, coffee) = (data.Words.Get("K00300"), data.Words.Get("K00200"));
			// These are built by hand so each gets the exact entry and sentence it is tested on;
			// their expected first answers follow in the same order.
			var direct = new TestQuestion[] { new WordReadingWithoutExempleOpenQuestion(tokyo), new WordReadingFromMeaningWithoutExempleOpenQuestion(tokyo),
				new WordReadingWithoutExempleMultipleChoiceQuestion(4, tokyo, kana), new WordFromMeaningWithoutExempleMultipleChoiceQuestion(4, tokyo, words, kanji, data.Dictionaries),
				new WordFromImageMultipleChoiceQuestion(4, tokyo, words, kanji),
				new KatakanaFromReadingMultipleChoiceQuestion(4, coffee, data.Sentences.Get("2"), "コーヒカキ".ToHashSet(), data.Dictionaries),
				new KanjiFromReadingMultipleChoiceQuestion(4, data.Words.Get("K00301"), data.Sentences.Get("4"), kanji, data.Dictionaries),
				new ParticleInSentenceMultipleChoiceQuestion(4, data.Words.Get("K00004"), words, data.Sentences.Get("1"), data.Dictionaries) };
			// The checks below go by index: direct[5] is the katakana question, direct[6] the
			// kanji-reading one and direct[7] the particle one.
			Assert.Equal(new[] { "とうきょう", "とうきょう", "とうきょう", "東京", "東京", "コーヒー", "町田", "は" }, direct.Select(q => q.Answer.GetFirstAnswer()));
			Assert.All(direct, AssertAnswerable);
			Assert.Contains("こーひー", ((TextQuestionStatement)direct[5].Statement).Text);
			var coffeeChoices = ((MultipleChoiceAnswer)direct[5].Answer).Choices;
			Assert.Contains("ヒーコー", coffeeChoices);
			// Zip pairs a choice's characters with コーヒー and counts the positions that differ;
			// コーヒカ, for example, differs only at its last position, giving 1.
			Assert.All(coffeeChoices.Where(c => c != "ヒーコー"), c => Assert.True(c.Zip("コーヒー", (a, b) => a != b).Count(d => d) <= 1));
			// A longer word's reorderings are each taken once (720 for アイスクリーム), not once for every reordering.
			long allocated = GC.GetAllocatedBytesForCurrentThread();
			new KatakanaFromReadingMultipleChoiceQuestion(4, coffee with { DictionaryFormWord = new JapaneseWord("アイスクリーム", "アイスクリーム") },
				data.Sentences.Get("2"), "コーヒカキ".ToHashSet(), data.Dictionaries);
			Assert.InRange(GC.GetAllocatedBytesForCurrentThread() - allocated, 0, 5_000_000);
			// Both sides are sorted, so the order the question lists its choices in does not
			// matter; the four choices are every two-character pairing of 町 and 田.
			Assert.Equal(new[] { "町田", "町町", "田田", "田町" }.OrderBy(c => c), ((MultipleChoiceAnswer)direct[6].Answer).Choices.OrderBy(c => c));
			Assert.Contains("まちだ", ((TextQuestionStatement)direct[6].Statement).Text);
			Assert.Contains("に", ((MultipleChoiceAnswer)direct[7].Answer).Choices);

			// Listening kinds are left out for the hearing impaired; conjugations need enough forms of the word's type.
			AccessibilityOptions.Instance.HearingImpairedMode.SetValue(true);
			// The finally restores the shared option even when the assertion throws, so later
			// facts do not run in hearing impaired mode.
			try { Assert.All(Make(TestQuestionType.WordReadingFromAudioOpen), q => Assert.IsType<PutSentenceInCorrectOrderQuestion>(q)); }
			finally { AccessibilityOptions.Instance.HearingImpairedMode.SetValue(false); }
			var iAdjectiveForms = forms.Where(f => f.ConjugableType == data.IAdjective).ToArray();
			// With three i-adjective forms K00191 is not eligible, and with four it is, so the
			// limit lies between three and four forms of the word's type.
			Assert.False(JapaneseTestGenerationUtils.IsElligibleForConjugationExercice(data.Words.Get("K00191"), iAdjectiveForms.Take(3).ToHashSet()));
			Assert.True(JapaneseTestGenerationUtils.IsElligibleForConjugationExercice(data.Words.Get("K00191"), iAdjectiveForms.Take(4).ToHashSet()));
		}

		[Fact]
		public void ATestAsksItsQuestionsInRandomOrderUntilRightOrOutOfRetriesAndSumsItsResult()
		{
			using var data = new GameData().Start();
			TestQuestion Question(string key) => new WordReadingWithoutExempleOpenQuestion(data.Words.Get(key));
			var (me, tokyo, coffee) = (Question("K00101"), Question("K00300"), Question("K00200"));
			// Thirty fresh quizzes over the same three questions each draw a first question; more
			// than one distinct draw shows the order is not fixed.
			Assert.True(Enumerable.Range(0, 30).Select(_ => new Quiz(0, me, tokyo, coffee).NextQuestion()).Distinct().Count() > 1);

			var twice = new WordReadingFromMeaningWithoutExempleOpenQuestion(data.Words.Get("K00101"));
			// The 1 passed first, against 0 above, lets a missed question be asked once more, as
			// the counts after the loop show. The question named twice has the same topic as me
			// but its own answer.
			var test = new Quiz(1, me, tokyo, coffee, twice);
			// Four seconds a character of the answer: わたし, とうきょう, コーヒー, わたし.
			Assert.Equal(4 * (3 + 5 + 4 + 3), test.GetDurationSeconds());
			// No question has been drawn yet, so this answer is not taken as right even though it
			// is me's reading.
			Assert.False(test.AnswerCurrentQuestion("わたし"));
			var asked = new List<TestQuestion>();
			// NextQuestion returns null once every question is closed. Coffee and twice are
			// answered right; me and tokyo are always answered with x.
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
			// There are six answers in all (2 + 2 + 1 + 1), and the two right ones are for coffee
			// and twice.
			Assert.Equal((4, 6, 2), (result.TotalQuestions, result.AnsweredQuestions, result.CorrectAnswersCount));
			// Two questions on 私 give one topic, missed although one of them was right.
			Assert.Equal(3, result.AnsweredTopics.Length);
			// The question named twice was answered right, yet its topic counts as missed because
			// me, on the same topic, was not.
			Assert.True(result.MadeMistakeOn(twice.Topic) && result.MadeMistakeOn(tokyo.Topic) && !result.MadeMistakeOn(coffee.Topic));
		}

		[Fact]
		public void TheKanjiPuzzleTestEndsAtItsFirstMistake()
		{
			using var scene = new TestScene();
			var root = new GameObject("Puzzle");
			// The root stays inactive while components and fields are set, so their enable-time
			// setup sees every field. One frame after activation lets the setter build the test.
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
			// One wrong answer followed by moving on is enough to finish the test and mark it
			// failed.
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
			// The field is built inactive and the auto-select option is on only while it is
			// activated, then set back to its saved value. This way the components read the option
			// as they enable, and the change does not outlive the fact.
			field.SetActive(false);
			var input = field.AddComponent<TMP_InputField>();
			field.AddComponent<InputFieldRomajiToKanaConverter>();
			field.AddComponent<InputRomajiConverterTogglerAccordingToTestedEntry>();
			field.AddComponent<InputFieldAutoActivatorOnTestQuestionStarted>();
			bool option = GameOptions.Instance.AutoSelectInputFieldForTests.Value;
			GameOptions.Instance.AutoSelectInputFieldForTests.SetValue(true);
			field.SetActive(true);
			GameOptions.Instance.AutoSelectInputFieldForTests.SetValue(option);
			scene.Current.SetValue(new Quiz(0, new WordReadingWithoutExempleOpenQuestion(scene.Data.Words.Get("K00101")),
				new WordReadingWithoutExempleOpenQuestion(scene.Data.Words.Get("K00200"))));
			scene.Screen.Open();
			// Three frames let the screen open and the first question start, which empties and
			// focuses the field.
			PlayerLoop.RunFrames(3);
			for (int i = 0; i < 2; i++)
			{
				// The field is emptied and focused for each question, in the kana of its answer.
				Assert.True(input.isFocused && input.text == "");
				input.text = "ko";
				// The K00200 question's answer is fully katakana, so ko becomes コ there and こ for
				// the other question.
				Assert.Equal(scene.Test.CurrentQuestion.Value.Answer.GetFirstAnswer().IsFullKatakana() ? "コ" : "こ", input.text);
				scene.Answer(true);
				// Deactivating before moving on means the next focus check passes only if the next
				// question's start refocuses the field.
				input.DeactivateInputField();
				scene.Click("Next");
				PlayerLoop.RunFrames(2);
			}
			// What a keyboard submits: cut to the answer's length, a last romaji n as the kana of the first character.
			Assert.Equal(new[] { "かん", "カン", "わたし", "" }, new[] { ("かn", 0), ("カN", 0), ("わたしわ", 3), ("", 3) }
				.Select(t => TestInputValidationUtils.InputSafePostProcess(t.Item1, t.Item2)));
		}
	}
}
