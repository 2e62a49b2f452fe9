/*
 * Plays generated tests through TestScene's test screen. A two-word multiple-choice test is played
 * first. A wrong answer colors the buttons, plays the wrong sound, shakes the panel and brings the
 * question back after the other one, until the summary opens. Then a one-word open test is
 * answered on the kana keyboard with a wrong answer, a don't-know and a right answer, and is then
 * stopped.
 */
using System.Linq;
using InputSystemTools.VirtualKeyboards;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CYRENO.TestRunner
{
	public class TestRunnerTests
	{
		[Fact]
		public void AGeneratedTestRunsOnTheTestScreenToItsSummary()
		{
			// Both words were unlocked by the scene's constructor, and vocabulary questions are
			// limited to word-from-meaning multiple choice.
			using var scene = new TestScene().WithFocusScreen(TestQuestionType.WordFromMeaningMultiple).WithTestScreen();
			var picked = scene.Focus.GetComponent<DictionaryEntryListDataContainer>();
			picked.Add(scene.Data.Words.Get("K00300"));
			picked.Add(scene.Data.Words.Get("K00200"));
			scene.Click("Start");
			Assert.All(scene.Current.Value.GetQuestions(), q => Assert.IsType<WordFromMeaningMultipleChoiceQuestion>(q));
			scene.Screen.Open();
			// Three frames let the opened screen start the test and show its first question.
			PlayerLoop.RunFrames(3);

			var first = scene.Test.CurrentQuestion.Value;
			var choices = Enumerable.Range(0, 4).Select(i => "Choice" + i).ToArray();
			string right = first.Answer.GetFirstAnswer();
			// The right answer is among the labels of the four Choice buttons.
			Assert.Contains(right, choices.Select(scene.Text));
			Assert.True(scene.Shown("DontKnow"));
			Assert.False(scene.Shown("Next") || scene.Shown("AnswerContent"));
			var sounds = scene.Find("Sounds").GetComponent<AudioSource>();

			// Picks a choice whose label differs from the answer.
			string wrong = choices.First(c => scene.Text(c) != right);
			scene.Click(wrong);
			PlayerLoop.RunFrames(1);
			// After the wrong click, the clicked button takes WrongColor and the right one takes
			// CorrectColor.
			Assert.Equal(ColorConstants.Instance.WrongColor, scene.Find(wrong).GetComponent<Image>().color);
			Assert.Equal(ColorConstants.Instance.CorrectColor, scene.Find(choices.First(c => scene.Text(c) == right)).GetComponent<Image>().color);
			Assert.Equal(new[] { scene.WrongSound }, sounds.OneShots);
			Assert.NotEqual(0f, scene.Find("Shake").GetComponent<RectTransform>().anchoredPosition.x);
			Assert.True(scene.Shown("Next") && scene.Shown("AnswerContent") && !scene.Shown("DontKnow"));
			Assert.StartsWith($"<b><style=TestElementHighlight>{right}</style></b>", scene.Text("AnswerText"));

			scene.Click("Next");
			PlayerLoop.RunFrames(2);
			Assert.NotSame(first, scene.Test.CurrentQuestion.Value);
			Assert.False(scene.Shown("Next"));
			scene.Click(choices.First(c => scene.Text(c) == scene.Test.CurrentQuestion.Value.Answer.GetFirstAnswer()));
			// Thirty frames let the answer feedback finish before the bar is read. One of the two
			// questions is done, so the bar reads 0.5.
			PlayerLoop.RunFrames(30);
			Assert.Equal(0.5f, scene.Find("Progress").GetComponent<Image>().fillAmount, 3);
			scene.Click("Next");
			PlayerLoop.RunFrames(2);
			// The missed first question comes back once the second one is done.
			Assert.Same(first, scene.Test.CurrentQuestion.Value);
			scene.Answer(true);
			scene.Click("Next");
			PlayerLoop.RunFrames(2);

			Assert.Same(scene.SummaryScreen, scene.Stack.GetLast());
			var result = scene.Result.Value;
			// Two questions, three answers because the first was answered twice, and two of them
			// correct.
			Assert.Equal((2, 3, 2), (result.TotalQuestions, result.AnsweredQuestions, result.CorrectAnswersCount));
			Assert.True(result.MadeMistakeOn(first.Topic));
			Assert.Equal(2, scene.Summary.GetComponent<WordListDataContainer>().FullWordList.Value.Length);

			// Played again on open answers: the kana keys hold the reading's, typed then validated.
			SerializedFields.Set(scene.Vocabulary, "_allowedQuestions", TestQuestionType.WordReadingFromMeaningOpen);
			picked.Clear();
			picked.Add(scene.Data.Words.Get("K00101"));
			scene.Click("Start");
			scene.Screen.Open();
			PlayerLoop.RunFrames(3);
			// Open answers use the keyboard instead of the choices.
			Assert.True(scene.Shown("Keyboard") && !scene.Shown("Choices"));
			var keyboard = scene.Find("Keyboard").GetComponent<VirtualKeyboardInputData>();
			var keys = keyboard.GetComponentsInChildren<KeyboardCharKey>();
			// The keys include every kana of the expected answer.
			Assert.Subset(keys.Select(k => k.Value).ToHashSet(), "わたし".ToHashSet());
			void Type(string kana)
			{
				foreach (var c in kana)
					keys.First(k => k.Value == c).GetComponent<Button>().onClick.Invoke();
				keyboard.ValidateInput();
				PlayerLoop.RunFrames(1);
			}
			Type("たわしわ");
			// Four kana are typed, and the test expects only the first three to be kept.
			Assert.Equal("たわし", scene.Test.LastAnswer.Value.Answer);
			Assert.False(scene.Test.LastAnswer.Value.IsCorrect);
			scene.Click("Next");
			PlayerLoop.RunFrames(2);
			// The typed value is cleared for the next question.
			Assert.Equal("", keyboard.Value);
			scene.Click("DontKnow");
			// Don't know records an empty, wrong answer.
			Assert.Equal(("", false), (scene.Test.LastAnswer.Value.Answer, scene.Test.LastAnswer.Value.IsCorrect));
			scene.Click("Next");
			PlayerLoop.RunFrames(2);
			Type("わたし");
			Assert.True(scene.Test.LastAnswer.Value.IsCorrect);
			Assert.Equal(scene.RightSound, sounds.OneShots.Last());
			scene.Click("Stop");
			// One question, answered three times (wrong, don't know, right), with one correct
			// answer.
			Assert.Equal((1, 3, 1), (scene.Result.Value.TotalQuestions, scene.Result.Value.AnsweredQuestions, scene.Result.Value.CorrectAnswersCount));
		}
	}
}
