/*
 * Tests lessons played through a LessonScene. A word lesson is started from a world starter and
 * played to completion. A lesson left halfway is reloaded from its save file and resumed, with the
 * save's migration helpers checked after. Back, continue and skip are walked between the
 * explanation, word pages and exercises. Conjugation, grammar and exercise-less lessons are also
 * played. Kinds reads the exercise sequence by the first five letters of each type's name, and
 * Answer reads the expected text. Lesson<T> builds a lesson asset from field values and is shared
 * with the browser tests.
 */
using System.Linq;
using Main;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.CYRENO.Lessons
{
	public class LessonPlayerTests
	{
		/// <summary>
		/// Five letters tell the exercise types apart in the assertions: "Write", "Flash" and
		/// "PutSe".
		/// </summary>
		private static string[] Kinds(LessonScene scene) => scene.Lesson.ExerciceSequence.Exercices.Select(e => e.GetType().Name.Substring(0, 5)).ToArray();

		/// <summary>
		/// This works only while the current exercise is text-answer based; the cast throws
		/// otherwise.
		/// </summary>
		private static string Answer(LessonScene scene) => ((TextAnswerBasedExercice)scene.Current).GetCorrectAnswer();

		/// <summary>Matches each word of the flash-card exercise with its card: word first, then card.</summary>
		internal static void MatchAll(LessonScene scene)
		{
			var exercice = (FlashCardAssociationExercice)scene.Current;
			for (int i = 0; i < exercice.Entries.Length; i++)
			{
				LessonScene.Click(scene.Words[i]);
				// All four card slots are searched; three frames after each card let the pair's
				// feedback start before the next word.
				LessonScene.Click(scene.Cards[Enumerable.Range(0, 4).First(c => exercice.GetFlashCard(c).Entry == exercice.Entries[i])], 3);
			}
			// Twenty frames after the last pair let the exercise, and with it the lesson,
			// complete.
			PlayerLoop.RunFrames(20);
		}

		[Fact]
		public void AWordLessonStartedFromTheWorldRunsItsExercisesThenCompletes()
		{
			using var scene = new LessonScene();
			var lesson = scene.WordLesson(2, 1);
			var starter = scene.Add<LessonStarter>(scene.NewObject("Sensei"), ("_minigameData", lesson), ("_lessonSavedData", scene.Data.LessonsSaved));

			// The starter takes no argument for its trigger. After sixty frames the intro is still
			// playing, yet the lesson has started and the screen is on the stack.
			starter.Trigger(null);
			PlayerLoop.RunFrames(60);
			Assert.Equal(LessonState.Started, scene.State);
			Assert.True(scene.Screen.IsInStack.Value);
			PlayerLoop.RunFrames(40);
			// The intro animation ends on the first word's page; reading, reading, reading, then the three words' flash cards.
			Assert.Equal(LessonState.WordLessonPage, scene.State);
			Assert.Equal(new[] { "Write", "Write", "Write", "Flash" }, Kinds(scene));

			LessonScene.Click(scene.Continue);
			Assert.Equal(LessonState.Exercice, scene.State);
			// "おいし" is one kana short of the answer. Validating it shakes the panel and plays the
			// wrong sound once, and forty frames let the feedback end.
			scene.Keyboard.Data.SetValue("おいし");
			scene.Keyboard.Data.ValidateInput();
			PlayerLoop.RunFrames(3);
			Assert.NotEqual(0f, scene.Shaken.anchoredPosition.x);
			Assert.Single(scene.WrongSound.OneShots);
			PlayerLoop.RunFrames(40);
			Assert.Equal("おいしい", Answer(scene));
			scene.Type("おいしい");
			// One of four exercises done gives a fill of 1/4 = 0.25, and the next word's page
			// comes up.
			Assert.Equal(0.25f, scene.ProgressBar.fillAmount, 3);
			Assert.Equal(LessonState.WordLessonPage, scene.State);
			// Each of the two remaining words goes from its page into its exercise and is answered
			// right.
			for (int i = 0; i < 2; i++)
			{
				LessonScene.Click(scene.Continue);
				scene.Type(Answer(scene));
			}

			// The flash cards share the last word's topic: no page before them.
			Assert.Equal(LessonState.Exercice, scene.State);
			Assert.Equal(new[] { "おいしい", "コーヒー", "好き" }, scene.Words.Take(3).Select(w => w.GetComponentInChildren<TMPro.TMP_Text>().text));
			// The lesson has three words, so the fourth word slot stays inactive.
			Assert.False(scene.Words[3].gameObject.activeSelf);
			MatchAll(scene);

			// Completing the flash cards closes the screen, saves the lesson as finished, logs it
			// once, unlocks its words, and leaves the starter with nothing to do.
			Assert.False(scene.Screen.IsInStack.Value);
			Assert.True(scene.Data.LessonsSaved.IsLessonFinished(lesson));
			Assert.Equal(new[] { ("LessonCompletion", "p2g1") }, scene.Analytics.Events);
			Assert.True(scene.Data.WordsSaved.IsDiscovered("K00200") && scene.Data.LearningWords.IsUnlocked("K00200"));
			Assert.True(starter.HasNoEffect());
		}

		[Fact]
		public void ALessonLeftHalfwayIsSavedAndResumedWhereItWasLeft()
		{
			using var scene = new LessonScene();
			var lesson = scene.WordLesson(1, 1);
			scene.Start(lesson);
			// p1g1 has four words, hence four readings before the flash cards; one is answered
			// before closing.
			Assert.Equal(new[] { "Write", "Write", "Write", "Write", "Flash" }, Kinds(scene));
			LessonScene.Click(scene.Continue);
			scene.Type(Answer(scene));

			// Closing the screen halfway drops the lesson state back to NotStarted.
			scene.Screen.Close();
			PlayerLoop.RunFrames(3);
			Assert.Equal(LessonState.NotStarted, scene.State);
			// A fresh holder loading the same slot shows what was written to disk: 1 of 5 steps, a
			// progress of 1/5, and no completion event.
			var saved = ScriptableObject.CreateInstance<LessonsSavedDataHolder>();
			SerializedFields.Set(saved, "_saveFileName", "lessons");
			saved.Load(LessonScene.Slot);
			Assert.Equal((1, 5), (saved.GetNotCompletedLesson("p1g1").NStepFinished, saved.GetNotCompletedLesson("p1g1").Total));
			Assert.True(saved.IsLessonStarted(lesson));
			Assert.False(saved.IsLessonFinished(lesson));
			Assert.Equal(1 / 5f, saved.GetLessonProgress(lesson), 3);
			Assert.Empty(scene.Analytics.Events);

			// Starting the lesson again resumes at its second exercise, with the bar still at 1/5.
			Singleton<LessonManager>.Instance.StartLesson(lesson);
			PlayerLoop.RunFrames(2);
			// A second start while the intro plays is ignored: the lesson in progress stays.
			scene.Start(scene.WordLesson(2, 1));
			Assert.Equal(lesson, scene.Lesson.LessonData);
			Assert.Equal("わたし", Answer(scene));
			Assert.Equal(1 / 5f, scene.ProgressBar.fillAmount, 3);

			// The save versioning's helpers, on the file: completed once, after a given lesson, the running entry dropped; keys renamed.
			foreach (var (key, previous) in new[] { ("p2g1", null), ("p1g1", "p0"), ("p1g2", "p2g1"), ("p1g2", null) })
				saved.CompleteLessonIfNeeded(key, LessonScene.Slot, previous);
			saved.LessonsKeyMigration(new System.Collections.Generic.Dictionary<string, string> { ["p1g2"] = "p1g3" }, LessonScene.Slot);
			var file = saved.ReadData(LessonScene.Slot);
			Assert.Equal(new[] { "p2g1", "p1g3", "p1g1" }, file.C);
			Assert.Empty(file.R);
			// IsLessonCompleted reads the slot, where p1g1 is now among the completed keys.
			Assert.True(saved.IsLessonCompleted(lesson, LessonScene.Slot));
		}
		[Fact]
		public void BackContinueAndSkipMoveBetweenTheExplanationTheWordPagesAndTheExercises()
		{
			using var scene = new LessonScene();
			var lesson = scene.WordLesson(2, 1);
			// Explanation content makes the lesson open on its explanation page before the first
			// word.
			SerializedFields.Set(lesson, "_lessonContent", new Optional<GameText>(GameText.FromText("Adjectives")));
			scene.Start(lesson);
			// The current topic is a dictionary entry in a word lesson; its word is what each step
			// is checked against.
			string Topic() => ((DictionaryEntry)scene.Lesson.CurrentTopic.Value).Word.Word;

			Assert.Equal(LessonState.LessonExplanationPage, scene.State);
			var (explanation, page, exercise) = (LessonState.LessonExplanationPage, LessonState.WordLessonPage, LessonState.Exercice);
			// Back from the first word's page shows the explanation, from an exercise its word's page, from a later word's page the
			// word before; continue comes back to the exercise.
			foreach (var (button, state, topic) in new[] { (scene.Continue, page, "おいしい"), (scene.Back, explanation, "おいしい"),
				(scene.Continue, page, "おいしい"), (scene.Continue, exercise, "おいしい"), (scene.Back, page, "おいしい"),
				(scene.Continue, exercise, "おいしい"), (null, page, "コーヒー"), (scene.Back, page, "おいしい"), (scene.Continue, page, "コーヒー") })
			{
				// A null button stands for answering the current exercise. That finishes おいしい and
				// moves to コーヒー's page.
				if (button == null)
					scene.Type("おいしい");
				else
					LessonScene.Click(button);
				Assert.Equal((state, topic), (scene.State, Topic()));
			}

			// Skip drops コーヒー's topic and lands on 好き's page. With one answer and one skip, 2 of 4
			// exercises are done, so the bar shows 0.5.
			LessonScene.Click(scene.Skip);
			Assert.Equal((LessonState.WordLessonPage, "好き"), (scene.State, Topic()));
			Assert.Equal(0.5f, scene.ProgressBar.fillAmount, 3);
			LessonScene.Click(scene.Continue);
			// Continue enters 好き's exercise; the skip then passes it and stops at the flash cards.
			LessonScene.Click(scene.Skip, 20);
			// The flash cards can't be skipped: skipping stops there.
			Assert.IsType<FlashCardAssociationExercice>(scene.Current);
			LessonScene.Click(scene.Skip, 20);
			Assert.IsType<FlashCardAssociationExercice>(scene.Current);
			Assert.False(scene.Current.IsFinished());
		}

		[Fact]
		public void ConjugationAndGrammarLessonsMakeTheirExercisesAndUnlockTheirForms()
		{
			using var scene = new LessonScene();
			// Both forms are looked up by key in the game's forms; First throws if a key is
			// missing.
			var dictionaryForm = scene.Data.Forms.Value.First(f => f.Key == "dictionary");
			var polite = scene.Data.Forms.Value.First(f => f.Key == "nonPastPolitePositive");
			// A single exercise data from the dictionary form to the polite form.
			var exercices = new ConjugationLessonExerciceData();
			SerializedFields.Set(exercices, "_originForm", dictionaryForm);
			SerializedFields.Set(exercices, "_destinationForm", polite);
			// The adjective forced in is not of the form's type: it gets no exercise.
			var conjugation = Lesson<ConjugationLessonData>("c1", ("_exercices", new[] { exercices }), ("_forms", new[] { polite }),
				("_entryKeysToForceInExercice", new[] { "K00048", "K00191" }));
			scene.Start(conjugation);
			// Only one word gets an exercise, and a conjugation lesson opens on its explanation
			// page.
			Assert.Equal(new[] { "Write" }, Kinds(scene));
			Assert.Equal(LessonState.LessonExplanationPage, scene.State);
			LessonScene.Click(scene.Continue);
			Assert.Matches("^行.*い.*く$", scene.ConjugationQuestion.text);
			// The keyboard's limit is four characters, the length of the answer いきます.
			Assert.Equal(4, scene.Keyboard.Data.CharLimit.Value);
			// The polite form stays locked until the lesson completes, and the form unlocker on
			// the lesson root unlocks it then.
			Assert.False(scene.Data.ConjugationSaved.IsUnlocked(polite));
			scene.Type("いきます");
			Assert.True(scene.Data.LessonsSaved.IsLessonFinished(conjugation));
			Assert.True(scene.Data.ConjugationSaved.IsUnlocked(polite));

			// Example sentence key "1" gives a grammar lesson one sentence-ordering exercise.
			var grammar = Lesson<SingleTopicLessonData>("g1", ("_exempleSentenceKeys", new[] { "1" }),
				("_exempleSentenceDictionary", scene.Data.Sentences), ("_isGrammar", true));
			scene.Start(grammar);
			Assert.Equal(new[] { "PutSe" }, Kinds(scene));
			LessonScene.Click(scene.Continue);
			Assert.Equal("I go to Tokyo.", scene.SentenceMeaning.text);
			foreach (var block in new[] { "私", "は", "東京", "に", "行きます" })
				scene.Sentence.Move(block);
			// The sentence panel completes by itself once the order is right, and twenty frames
			// let the lesson finish.
			PlayerLoop.RunFrames(20);
			Assert.True(scene.Data.LessonsSaved.IsLessonFinished(grammar));

			// A lesson without exercises shows its explanation; leaving it completes it.
			var reading = Lesson<SingleTopicLessonData>("r1", ("_skipExercices", true));
			scene.Start(reading);
			Assert.Empty(Kinds(scene));
			Assert.Equal(LessonState.LessonExplanationPage, scene.State);
			// Closing the screen is what completes a lesson that has no exercises.
			scene.Screen.Close();
			PlayerLoop.RunFrames(3);
			Assert.True(scene.Data.LessonsSaved.IsLessonFinished(reading));
		}

		/// <summary>
		/// Creates the lesson asset, sets its key and a "Lesson " + key title, and then sets the
		/// given fields in order. A later field of the same name overwrites an earlier one.
		/// </summary>
		internal static T Lesson<T>(string key, params (string Field, object Value)[] fields) where T : LessonData
		{
			var lesson = ScriptableObject.CreateInstance<T>();
			SerializedFields.Set(lesson, "_key", key);
			SerializedFields.Set(lesson, "_title", GameText.FromText("Lesson " + key));
			foreach (var (field, value) in fields)
				SerializedFields.Set(lesson, field, value);
			return lesson;
		}
	}
}
