/*
 * End-to-end tests of the dialogue manager inside a DialogueScene. Each test starts a dialogue
 * through the manager and moves it on with the Continue, Previous and answer buttons or through
 * the data container. It runs frames for typing and ending. It then checks the screens in the
 * stack, the shown text, the visible widgets, the sounds and the Current and Finished holders.
 * Buttons are clicked by invoking onClick directly.
 */
using System.Collections.Generic;
using Dialogue;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Dialogue
{
	public class DialogueTests
	{
		private static void Click(Button button) => button.onClick.Invoke();

		/// <summary>
		/// A two-text node. The first text shows together with the exit widget. One Continue shows
		/// the second text without ending. A second Continue ends the dialogue: it emits once, not
		/// as canceled, clears Current and puts the node in Finished.
		/// </summary>
		[Fact]
		public void AnInteractiveDialogueOpensItsScreenTypesEachTextAndEndsAfterTheLast()
		{
			using var scene = new DialogueScene();
			var node = DialogueScene.Node("Greeting", "Hello traveller", "Safe travels");
			var portrait = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);
			int ended = 0;

			scene.Manager.StartInteractiveDialogueObservable(node, portrait, GameText.FromText("Old man")).Subscribe(_ => ended++);

			// The screen, portrait, name and current node are all set as soon as the start call
			// returns, before any frame runs.
			Assert.True(scene.Manager.IsDialogueRunning);
			Assert.True(scene.InteractiveScreen.IsInStack.Value);
			Assert.Same(portrait, scene.Portrait.Value);
			Assert.Equal("Old man", scene.Name.Value.ToString());
			Assert.Same(node, scene.Data.CurrentDialogue.Value);
			scene.TypeFully();
			Assert.Equal("Hello traveller", scene.Text.text);
			Assert.True(scene.ExitContent.activeSelf);

			Click(scene.Continue);
			scene.TypeFully();
			Assert.Equal("Safe travels", scene.Text.text);
			Assert.Equal(0, ended);

			Click(scene.Continue);
			PlayerLoop.RunFrames(2);

			Assert.Equal(1, ended);
			Assert.False(scene.Manager.IsDialogueRunning);
			Assert.False(scene.Manager.LastDialogueCanceled);
			Assert.Null(scene.Current.Value);
			Assert.Same(node, scene.Finished.Value);
		}

		/// <summary>
		/// DisplayTextInfo opens the info screen, not the interactive one, and emits started at
		/// once. One ContinueOrEndDialogue on its single text ends it, and finished follows within
		/// two frames.
		/// </summary>
		[Fact]
		public void AnInfoBoxShowsItsTextsOnTheInfoScreenAndTellsWhenItStartsAndFinishes()
		{
			using var scene = new DialogueScene();
			var events = new List<string>();
			scene.Manager.OnInfoDialogueStarted.Subscribe(_ => events.Add("started"));
			scene.Manager.OnInfoDialogueFinished.Subscribe(_ => events.Add("finished"));

			scene.Manager.DisplayTextInfo(new[] { GameText.FromText("A sign: keep out") });

			Assert.Equal(new[] { "started" }, events);
			Assert.True(scene.InfoScreen.IsInStack.Value);
			Assert.False(scene.InteractiveScreen.IsInStack.Value);
			Assert.Equal("A sign: keep out", scene.Root.GetComponent<GameTextDataContainer>().Value.ToString());

			scene.Data.ContinueOrEndDialogue();
			PlayerLoop.RunFrames(2);

			Assert.Equal(new[] { "started", "finished" }, events);
			Assert.False(scene.Manager.IsDialogueRunning);
		}

		/// <summary>
		/// A start made while a dialogue runs completes at once with no value. It changes neither
		/// the current node nor the shown name.
		/// </summary>
		[Fact]
		public void ASecondDialogueIsRefusedWhileOneRuns()
		{
			using var scene = new DialogueScene();
			var first = DialogueScene.Node("First", "One");
			scene.Manager.StartInteractiveDialogueObservable(first, null).Subscribe();
			var name = scene.Name.Value;
			int completed = 0, values = 0;

			scene.Manager.StartInteractiveDialogueObservable(DialogueScene.Node("Second", "Two"), null, GameText.FromText("Other"))
				.Subscribe(_ => values++, () => completed++);

			Assert.Equal(0, values);
			Assert.Equal(1, completed);
			Assert.Same(first, scene.Data.CurrentDialogue.Value);
			Assert.Same(name, scene.Name.Value);
		}

		/// <summary>
		/// CancelDialogue still emits the end once. It marks the dialogue as canceled, closes the
		/// screen and still puts the node in Finished.
		/// </summary>
		[Fact]
		public void CancellingEndsTheDialogueAsCanceled()
		{
			using var scene = new DialogueScene();
			var node = DialogueScene.Node("Chat", "One", "Two");
			int ended = 0;
			scene.Manager.StartInteractiveDialogueObservable(node, null).Subscribe(_ => ended++);
			scene.TypeFully();

			scene.Manager.CancelDialogue();
			PlayerLoop.RunFrames(2);

			Assert.Equal(1, ended);
			Assert.True(scene.Manager.LastDialogueCanceled);
			Assert.False(scene.InteractiveScreen.IsInStack.Value);
			Assert.Same(node, scene.Finished.Value);
		}

		/// <summary>
		/// Closing every screen of the stack from outside the manager counts as a cancel. The end
		/// is emitted, marked as canceled, and Current is cleared.
		/// </summary>
		[Fact]
		public void ClosingTheScreenAnotherWayCancelsTheDialogue()
		{
			using var scene = new DialogueScene();
			int ended = 0;
			scene.Manager.StartInteractiveDialogueObservable(DialogueScene.Node("Chat", "One", "Two"), null).Subscribe(_ => ended++);
			PlayerLoop.RunFrames(2);

			scene.Stack.CloseAll();
			PlayerLoop.RunFrames(2);

			Assert.Equal(1, ended);
			Assert.True(scene.Manager.LastDialogueCanceled);
			Assert.Null(scene.Current.Value);
		}

		/// <summary>
		/// A node with zero texts emits its end before the start call returns. It never opens the
		/// screen and is still put in Finished.
		/// </summary>
		[Fact]
		public void ANodeWithoutTextsNeverOpensTheScreenAndEndsAtOnce()
		{
			using var scene = new DialogueScene();
			var empty = DialogueScene.Node("Empty");
			int ended = 0;

			scene.Manager.StartInteractiveDialogueObservable(empty, null).Subscribe(_ => ended++);

			Assert.Equal(1, ended);
			Assert.False(scene.InteractiveScreen.IsInStack.Value);
			Assert.Same(empty, scene.Finished.Value);
		}

		/// <summary>
		/// Answers stay hidden until the question is typed. Then the two answers fill slots 0 and
		/// 1, and slot 2 stays inactive. Clicking "Five", a Wrong answer with a secondary node,
		/// reports Wrong, moves to Retry instead of Right and plays the wrong clip once. The
		/// answers hide again on Retry, which has none.
		/// </summary>
		[Fact]
		public void AnswersShowAfterTheQuestionIsTypedAndTheChosenOneLeadsOn()
		{
			using var scene = new DialogueScene();
			var right = DialogueScene.Node("Right", "Well done");
			var retry = DialogueScene.Node("Retry", "Try again");
			var question = scene.Question("Question", "Two plus two?",
				DialogueScene.Answer("Four", DialogueAnswerStatus.Correct, right),
				DialogueScene.Answer("Five", DialogueAnswerStatus.Wrong, right, secondary: retry));
			var answered = new List<DialogueAnswerStatus>();
			scene.Data.OnDialogueAnswer.Subscribe(a => answered.Add(a.status));
			scene.Manager.StartInteractiveDialogueObservable(question, null).Subscribe();
			// One frame in, the question is not fully typed, so slot 0 is still inactive.
			PlayerLoop.RunFrames(1);
			Assert.False(scene.Answers[0].activeSelf);

			scene.TypeFully();

			Assert.True(scene.Answers[0].activeSelf);
			Assert.True(scene.Answers[1].activeSelf);
			Assert.False(scene.Answers[2].activeSelf);
			Assert.Equal("Four", scene.Label(0));
			Assert.Equal("Five", scene.Label(1));
			// The last text of a node with answers offers no way out but the answers.
			Assert.False(scene.ExitContent.activeSelf);

			Click(scene.Answers[1].GetComponent<Button>());
			PlayerLoop.RunFrames(1);

			Assert.Equal(new[] { DialogueAnswerStatus.Wrong }, answered);
			Assert.Same(retry, scene.Data.CurrentDialogue.Value);
			Assert.Single(scene.AnswerAudio.OneShots);
			Assert.Equal("dialogue070-wrong", scene.AnswerAudio.OneShots[0].name);
			scene.TypeFully();
			Assert.Equal("Try again", scene.Text.text);
			Assert.False(scene.Answers[0].activeSelf);
		}

		/// <summary>
		/// A Correct answer ignores its secondary node. It goes to Right and plays exactly one
		/// clip, the correct one.
		/// </summary>
		[Fact]
		public void ACorrectAnswerPlaysTheCorrectSoundAndGoesToTheMainNextNode()
		{
			using var scene = new DialogueScene();
			var right = DialogueScene.Node("Right", "Well done");
			var question = scene.Question("Question", "Two plus two?",
				DialogueScene.Answer("Four", DialogueAnswerStatus.Correct, right, secondary: DialogueScene.Node("Unused", "No")));
			scene.Manager.StartInteractiveDialogueObservable(question, null).Subscribe();
			scene.TypeFully();

			Click(scene.Answers[0].GetComponent<Button>());
			PlayerLoop.RunFrames(1);

			Assert.Same(right, scene.Data.CurrentDialogue.Value);
			Assert.Equal("dialogue070-correct", Assert.Single(scene.AnswerAudio.OneShots).name);
		}

		/// <summary>
		/// An answer with _dontGoToNextDialogue set is reported on OnDialogueAnswer but leaves the
		/// question current and plays no sound, even with no frame run after the click.
		/// </summary>
		[Fact]
		public void AnAnswerThatStaysOnItsNodeIsOnlyReported()
		{
			using var scene = new DialogueScene();
			var question = scene.Question("Question", "Pick one",
				DialogueScene.Answer("Stay", DialogueAnswerStatus.Default, DialogueScene.Node("Next", "Next"), dontGoToNext: true));
			int answers = 0;
			scene.Data.OnDialogueAnswer.Subscribe(_ => answers++);
			scene.Manager.StartInteractiveDialogueObservable(question, null).Subscribe();
			scene.TypeFully();

			Click(scene.Answers[0].GetComponent<Button>());

			Assert.Equal(1, answers);
			Assert.Same(question, scene.Data.CurrentDialogue.Value);
			Assert.Empty(scene.AnswerAudio.OneShots);
		}

		/// <summary>
		/// Continuing past the only text of a node that has answers but no answer type moves
		/// straight to the first answer's node. The new node's first text then does not count as
		/// the first text of the series.
		/// </summary>
		[Fact]
		public void ContinuingPastTheLastTextOfANodeWithAnswersFollowsTheFirstAnswer()
		{
			using var scene = new DialogueScene();
			var next = DialogueScene.Node("Next", "Onwards");
			var node = DialogueScene.Node("Plain", "Go on");
			SerializedFields.Set(node, "_answers", new[] { DialogueScene.Answer("ok", DialogueAnswerStatus.Default, next) });
			scene.Manager.StartInteractiveDialogueObservable(node, null).Subscribe();

			scene.Data.ContinueOrEndDialogue();

			Assert.Same(next, scene.Data.CurrentDialogue.Value);
			Assert.False(scene.Data.IsFirstTextFromDialoguesSerie);
		}

		/// <summary>
		/// First has two texts and leads to Second. Previous from Second's text goes back to
		/// First's last text, flagged as a previous text. The next Previous reaches First's first
		/// text. One more Previous, from the very first text, cancels the dialogue.
		/// </summary>
		[Fact]
		public void ThePreviousButtonPagesBackThroughTextsAndNodesThenCancels()
		{
			using var scene = new DialogueScene();
			var second = DialogueScene.Node("Second", "Third line");
			var first = DialogueScene.Node("First", "First line", "Second line");
			SerializedFields.Set(first, "_answers", new[] { DialogueScene.Answer("next", DialogueAnswerStatus.Default, second) });
			scene.Manager.StartInteractiveDialogueObservable(first, null).Subscribe();
			scene.TypeFully();
			Click(scene.Continue);
			scene.TypeFully();
			Click(scene.Continue);
			scene.TypeFully();
			Assert.Equal("Third line", scene.Text.text);

			Click(scene.Previous);
			scene.TypeFully();
			Assert.Same(first, scene.Data.CurrentDialogue.Value);
			Assert.True(scene.Data.IsPreviousText);
			Assert.Equal("Second line", scene.Text.text);

			Click(scene.Previous);
			scene.TypeFully();
			Assert.Equal("First line", scene.Text.text);
			Assert.True(scene.Data.IsFirstTextFromDialogue);

			Click(scene.Previous);
			PlayerLoop.RunFrames(2);
			Assert.False(scene.Manager.IsDialogueRunning);
			Assert.True(scene.Manager.LastDialogueCanceled);
		}

		/// <summary>
		/// The hint shows only on the last text and only while DisplayDialogueHintButton is on.
		/// With the option turned off, paging back and forth hides it on that same last text. The
		/// option lives on a shared instance, so the test sets it back to true at the end.
		/// </summary>
		[Fact]
		public void TheHintShowsOnTheLastTextOnlyWhenTheNodeHasOneAndTheOptionIsOn()
		{
			using var scene = new DialogueScene();
			var node = DialogueScene.Node("Riddle", "What walks on four legs?", "Think about it");
			SerializedFields.Set(node, "_hint", new Optional<GameText>(GameText.FromText("A person, over a life")));
			DialogueOptions.Instance.DisplayDialogueHintButton.Value = true;
			scene.Manager.StartInteractiveDialogueObservable(node, null).Subscribe();

			scene.TypeFully();
			Assert.False(scene.HintContent.activeSelf);
			Click(scene.Continue);
			scene.TypeFully();
			Assert.True(scene.HintContent.activeSelf);

			DialogueOptions.Instance.DisplayDialogueHintButton.Value = false;
			Click(scene.Previous);
			scene.TypeFully();
			Click(scene.Continue);
			scene.TypeFully();
			Assert.False(scene.HintContent.activeSelf);
			DialogueOptions.Instance.DisplayDialogueHintButton.Value = true;
		}
	}
}
