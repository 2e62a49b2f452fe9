/*
 * Fires the story's triggers through the game's own flows and counts each firing with the
 * TriggerCounter that the scene adds beside it. Battles are played with a BattleDataContainer and
 * a BattleTest, and lessons with the player that comes with a LessonSaver and two writing
 * exercises. Tests are driven through a TestDataContainer and clicked answers, and stamps and
 * conjugation forms through their save holders. Counts are read after frames are run, and spawners
 * and switchers are checked by which of their objects is active. Triggers created after the event,
 * with their start option set, show that the save is also read when a scene opens.
 */
using System.Collections.Generic;
using System.Linq;
using Tests.TimeTools;
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Story.StoryScene;

namespace Tests.CYRENO.Story
{
	/// <summary>
	/// The story's triggers and the objects they switch, each fired by the game's own event: a battle
	/// fled or won, a lesson played, a test answered, a stamp or a conjugation form unlocked.
	/// </summary>
	public class StoryTriggersTests
	{
		[Fact]
		public void BattlesFledAndWonFireTheirTriggersAndSwitchTheirObjects()
		{
			using var scene = new StoryScene();
			// One battle save is shared by every trigger, the spawner, the switcher and the result
			// saver, so a result saved by the battle screen reaches all of them.
			var saved = ScriptableObject.CreateInstance<BattleSavedDataHolder>();
			var (a, b) = (Asset<BattleData>(("_key", "a")), Asset<BattleData>(("_key", "b")));
			var failed = scene.Trigger("TriggerAfterBattleFailed", ("_battleSavedData", saved), ("_battle", a));
			var firstWin = scene.Trigger("TriggerAfterFirstBattleVictory", ("_battleSavedData", saved), ("_battle", a));
			var perfect = scene.Trigger("TriggerAfterPerfectBattleVictory", ("_savedData", saved), ("_battle", a));
			// This trigger watches battles a and b together.
			var perfects = scene.Trigger("TriggerAfterPerfectBattlesVictory", ("_savedData", saved), ("_battles", new[] { a, b }));
			var (gate, before, after) = (scene.Object(), scene.Object(), scene.Object());
			// The gate is shown only once battle a is completed. The switcher shows before until
			// then and after from then on.
			scene.Add("ObjectSpawnerRelativeToBattleCompletion", ("_content", gate), ("_isActiveAfterCompletion", true), ("_battleSavedData", saved), ("_battle", a));
			scene.Add("ObjectSwitcherAccordingToBattleCompletion", ("_notCompletedObject", before), ("_completedObject", after), ("_battleSavedData", saved), ("_battle", a));

			// The battle screen: its test, the battle, the result saver, and the flee button shown during the introduction and the test.
			var arena = scene.Object("Battle");
			// The arena is kept inactive while its components are added, so that they wake with
			// their fields set. The TestDataContainer is fetched rather than added, because it
			// comes with the battle container.
			arena.SetActive(false);
			var battle = arena.AddComponent<BattleDataContainer>();
			var tests = arena.GetComponent<TestDataContainer>();
			Set(arena.AddComponent<TestElementsDueDateUpdater>(), ("_wordsDueDate", scene.Data.LearningWords));
			Set(arena.AddComponent<BattleResultSaver>(), ("_battleSavedData", saved));
			// The flee object's Button, clicked below, comes with FleeBattleButton.
			var flee = scene.Object("Flee", arena);
			var fleeContent = scene.Object("Content", flee);
			flee.AddComponent<FleeBattleButton>();
			Set(flee.AddComponent<FleeBattleButtonView>(), ("_content", fleeContent));
			arena.SetActive(true);
			// The two open reading question types are combined with a bitwise or into one flags
			// value for the battle test's config.
			var config = Asset<BattleTestConfigData>(("_questionTypes", OpenReading.Aggregate((x, y) => x | y)));
			// Begin starts battle a on a fresh screen, gives it a test with one open question for
			// each of two words, and starts the introduction. The frame then lets the flee view
			// show its content.
			void Begin()
			{
				battle.StartBattle(a, scene.Screen());
				tests.SetTest(scene.Test((c, e, s) => new BattleTest(e, (BattleTestConfigData)c, e, new Dictionary<char, KanjiEntry>(), s,
					new HashSet<char>(), scene.Data.Dictionaries, new HashSet<UnlockableConjugationForm>()), config, "K00101", "K00200"));
				battle.StartIntroduction();
				PlayerLoop.RunFrames(1);
			}
			// Before any battle, the gate is hidden and the switcher shows its before object.
			Assert.Equal((false, true, false), (gate.activeSelf, before.activeSelf, after.activeSelf));

			Begin();
			Assert.True(fleeContent.activeSelf);
			// Fleeing hides the flee content. Finishing the battle afterwards counts as a failed
			// battle a.
			flee.GetComponent<Button>().onClick.Invoke();
			Assert.False(fleeContent.activeSelf);
			battle.FinishBattle();
			// Another battle won: not this one.
			BattleEvents.Instance.BattleFinished(true, b);
			PlayerLoop.RunFrames(3);
			Assert.Equal((1, 0, 0), (failed.Count, firstWin.Count, perfect.Count));
			// A failed battle does not complete a, so the gate stays hidden.
			Assert.False(gate.activeSelf);

			// Won flawlessly at once: three stars.
			Begin();
			battle.StartTest();
			PlayerLoop.RunFrames(1);
			// Each question is answered with its right reading, so no mistake is made. The loop
			// ends once the test stops running after its last question.
			while (tests.IsTestRunning)
			{
				tests.AnswerCurrentQuestion(Reading(tests.CurrentQuestion.Value));
				tests.GoToNextQuestion();
			}
			battle.FinishBattle();
			PlayerLoop.RunFrames(3);
			// A flawless first win fires the first-win and perfect triggers once each and leaves
			// the failed count at 1. The two-battle count stays at 0 while b has no score.
			Assert.Equal((1, 1, 1, 0), (failed.Count, firstWin.Count, perfect.Count, perfects.Count));
			Assert.Equal((true, false, true), (gate.activeSelf, before.activeSelf, after.activeSelf));
			// A score saved straight into the save for b, with no battle played, is enough for the
			// trigger over a and b to fire its one time.
			saved.SaveBattleScore("b", 1500, false);
			Assert.Equal(1, perfects.Count);

			// A scene opened after the win: the trigger that looks at the save at its start fires there.
			var later = scene.Trigger("TriggerAfterFirstBattleVictory", ("_battleSavedData", saved), ("_battle", a), ("_triggerOnStartIfBattleCompleted", true));
			PlayerLoop.RunFrames(1);
			Assert.Equal(1, later.Count);
		}

		[Fact]
		public void ALessonPlayedFiresItsTriggersAtEachPageAndExerciseAndWhenCompleted()
		{
			using var scene = new StoryScene();
			// The first word lesson and the lessons' save from the game data. Both are shared by
			// the completion trigger, the spawner, the switcher and the saver.
			var (lesson, saved) = (scene.Data.WordLessons[0], scene.Data.LessonsSaved);
			var started = scene.Trigger("TriggerOnWordLessonStarted", ("_lesson", lesson));
			// Fires when the page of the word with key K00004 starts.
			var wa = scene.Trigger("TriggerOnWordLessonElementStarted", ("_wordKey", "K00004"));
			var exercise = scene.Trigger("TriggerOnWordLessonExerciceStarted");
			var done = scene.Trigger("TriggerOnWordLessonExerciceFinished");
			var completed = scene.Trigger("TriggerAfterLessonCompleted", ("_lesson", lesson), ("_lessonSavedData", saved));
			var (gate, before, after) = (scene.Object(), scene.Object(), scene.Object());
			scene.Add("ObjectSpawnerRelativeToLessonCompletion", ("_object", gate), ("_isActiveAfterCompletion", true), ("_lessonSavedData", saved), ("_lessonData", lesson));
			scene.Add("ObjectSwitcherAccordingToLessonCompletion", ("_notCompletedObject", before), ("_completedObject", after), ("_lessonSavedData", saved), ("_lessonData", lesson));
			// The lesson player is the LessonDataContainer that comes with the LessonSaver. The
			// saver writes the lesson's completion into the same save, as IsLessonFinished shows
			// below.
			var player = (Main.LessonDataContainer)scene.Add(typeof(LessonSaver), null, false, ("_lessonSavedData", saved)).GetComponent(typeof(Main.LessonDataContainer));
			var screen = scene.Screen();
			PlayerLoop.RunFrames(1);
			// Play restarts the lesson on the same player with two writing exercises, K00101 then
			// K00004. It starts and continues the lesson, answers the first exercise, and runs 20
			// frames for the steps to follow one another. It returns the exercises so that the
			// second one can be answered.
			WriteEntryReadingExercice[] Play()
			{
				var exercises = new[] { "K00101", "K00004" }.Select(k => new WriteEntryReadingExercice(scene.Data.Words.Get(k))).ToArray();
				player.InitLesson(lesson, screen);
				player.SetExerciceSequence(new ExerciceSequence(exercises));
				player.StartLesson();
				player.ContinueLesson();
				exercises[0].SetAnswer("わたし");
				PlayerLoop.RunFrames(20);
				return exercises;
			}

			// Left after the first word: its page, its exercise and its end, then the page of は.
			Play();
			player.FinishLesson();
			PlayerLoop.RunFrames(3);
			// Each play adds 2 to the started count, whether the lesson is left or finished. Here
			// only the first exercise was started and ended, and the lesson is not completed, so
			// the switcher stays on before.
			Assert.Equal((2, 1, 1, 1, 0), (started.Count, wa.Count, exercise.Count, done.Count, completed.Count));
			Assert.Equal((false, true, false), (gate.activeSelf, before.activeSelf, after.activeSelf));

			// On the second play, the first exercise is answered as before, and ContinueLesson
			// then moves on to the second exercise.
			var second = Play()[1];
			player.ContinueLesson();
			second.SetAnswer("は");
			PlayerLoop.RunFrames(20);
			// The counts add up over both plays: the word's page 1 + 1, exercises started 1 + 2,
			// exercises ended 1 + 2, and completion 0 + 1.
			Assert.Equal((4, 2, 3, 3, 1), (started.Count, wa.Count, exercise.Count, done.Count, completed.Count));
			Assert.True(saved.IsLessonFinished(lesson));
			Assert.Equal((true, false, true), (gate.activeSelf, before.activeSelf, after.activeSelf));
		}

		[Fact]
		public void AnsweredQuestionsAndACompletedSmartTestFireTheirTriggers()
		{
			using var scene = new StoryScene();
			// The Type overload builds each container and parents it, so the question sits under
			// the tests object and the answer sits under the question.
			var tests = (TestDataContainer)scene.Add(typeof(TestDataContainer), null, false);
			var question = (TestQuestionDataContainer)scene.Add(typeof(TestQuestionDataContainer), tests.gameObject, false);
			var answer = (ReactiveStringDataContainer)scene.Add(typeof(ReactiveStringDataContainer), question.gameObject, false);
			// The answer object is switched off while its answerer and click trigger are added, so
			// that they wake together beside its string container.
			answer.gameObject.SetActive(false);
			answer.gameObject.AddComponent<TextQuestionAnswerer>();
			answer.gameObject.AddComponent<TriggerOnClick>();
			answer.gameObject.SetActive(true);
			// Two triggers sit on the same question. The one with _onSuccess set counts right
			// answers and the one left at default counts wrong ones. The third trigger sits on the
			// tests object and watches every question.
			var right = scene.Add(typeof(TriggerOnTestQuestionAnswer), question.gameObject, true, ("_onSuccess", true)).GetComponent<TriggerCounter>();
			var wrong = scene.Add(typeof(TriggerOnTestQuestionAnswer), question.gameObject, true).GetComponent<TriggerCounter>();
			var anyWrong = scene.Add(typeof(TriggerOnAnyTestQuestionAnswered), tests.gameObject, true).GetComponent<TriggerCounter>();
			var smart = scene.Trigger("TriggerAfterSmartTestCompleted");
			PlayerLoop.RunFrames(1);

			// A smart test left before its end.
			tests.SetTest(scene.SmartTest("K00101"));
			// This smart test is finished before its questions are answered, and the smart-test
			// count is still 0 further down.
			tests.StartTest();
			tests.FinishTest();

			tests.SetTest(scene.SmartTest("K00101", "K00200"));
			tests.StartTest();
			// Single requires exactly one question besides the current one, so the two-word test
			// holds two questions. The other question is put into the question container.
			var other = tests.CurrentTest.Value.GetQuestions().Single(q => q != tests.CurrentQuestion.Value);
			question.SetValue(other);
			// The answer clicked: its question becomes the current one and is answered with its text.
			foreach (var text in new[] { "x", Reading(other) })
			{
				answer.SetValue(text);
				answer.GetComponent<TriggerOnClick>().OnPointerClick(null);
			}
			Assert.Same(other, tests.CurrentQuestion.Value);
			// The x answer counted as wrong and the right reading counted as right, one each. The
			// any-question count is 1 and the smart test is not done yet.
			Assert.Equal((1, 1, 1, 0), (right.Count, wrong.Count, anyWrong.Count, smart.Count));

			// Moving on, answering y, then moving on again leaves both per-question counts at 1.
			// The any-question count reaches 2, and the smart test counts as completed even with a
			// wrong answer.
			tests.GoToNextQuestion();
			tests.AnswerCurrentQuestion("y");
			tests.GoToNextQuestion();
			Assert.Equal((1, 1, 2, 1), (right.Count, wrong.Count, anyWrong.Count, smart.Count));
		}

		[Fact]
		public void AStampOrAConjugationFormUnlockedFiresItsTriggerAndSwitchesItsObjects()
		{
			using var scene = new StoryScene();
			var stamps = ScriptableObject.CreateInstance<HankoSavedDataHolder>();
			var (fox, crane) = (Asset<HankoData>(("_key", "fox")), Asset<HankoData>(("_key", "crane")));
			// The unlocker is driven directly through ITriggerable.
			var unlocker = (ITriggerable)scene.Add("HankoUnlocker", ("_hanko", fox), ("_savedData", stamps));
			var foxUnlocked = scene.Trigger("TriggerAfterHankoUnlocked", ("_hanko", fox), ("_savedData", stamps));
			var craneUnlocked = scene.Trigger("TriggerAfterHankoUnlocked", ("_hanko", crane), ("_savedData", stamps));
			var te = scene.Data.Forms.Value.First(f => f.Key == "te");
			var (before, after) = (scene.Object(), scene.Object());
			scene.Add("ObjectSwitcherAccordingToSecretUnlock", ("_notCompletedObject", before), ("_completedObject", after), ("_form", te),
				("_savedData", scene.Data.ConjugationSaved));
			PlayerLoop.RunFrames(1);

			// Triggered twice, the unlocker fires the fox trigger once, and the crane trigger
			// stays at 0. Unlocking a form other than te leaves the switcher on before.
			unlocker.Trigger(null);
			unlocker.Trigger(null);
			scene.Data.ConjugationSaved.Unlock(scene.Data.Forms.Value.First(f => f.Key != "te"), false);
			Assert.Equal((1, 0), (foxUnlocked.Count, craneUnlocked.Count));
			Assert.Equal((true, false), (before.activeSelf, after.activeSelf));
			// Only unlocking te itself turns the switcher to after.
			scene.Data.ConjugationSaved.Unlock(te, false);
			Assert.Equal((false, true), (before.activeSelf, after.activeSelf));

			// A scene opened once the stamp is unlocked: fired at its start.
			var later = scene.Trigger("TriggerAfterHankoUnlocked", ("_hanko", fox), ("_savedData", stamps), ("_triggerOnStartIfUnlocked", true));
			PlayerLoop.RunFrames(1);
			Assert.Equal(1, later.Count);
		}
	}
}
