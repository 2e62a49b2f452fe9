/*
 * Tests the dialogue UI views against a DialogueScene. Each test adds components to widgets under
 * the scene's content and sets their private serialized fields by name with SerializedFields.Set.
 * It then starts a dialogue through the scene's manager, types text fully, clicks buttons and
 * steps frames with PlayerLoop.RunFrames before checking visibility, sprites, positions, audio or
 * answer events. VoicedDictionary keeps one VoicedText per key, so after a run a test can look up
 * the text the dialogue used and see where its voice played and whether it was disposed.
 */
using System;
using System.Collections.Generic;
using Dialogue;
using Dialogue.Views;
using Tests.Tooltips;
using Tools;
using Tools.Interfaces;
using Tooltips;
using UITools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Dialogue
{
	/// <summary>
	/// A voiced text of a dictionary: records where its voice played and whether it was released.
	/// </summary>
	internal sealed class VoicedText : IGameText, IDisposable
	{
		/// <summary>
		/// Every AudioSource passed to PlayAudio, in call order, repeats included; an empty list
		/// means the voice never played.
		/// </summary>
		public readonly List<AudioSource> PlayedOn = new List<AudioSource>();
		/// <summary>
		/// Set by Dispose and never cleared, so it records whether the text was released at any
		/// point.
		/// </summary>
		public bool Disposed;

		public VoicedText(string key) => Key = key;

		public string Key { get; }

		public string GetText() => Key;

		/// <summary>
		/// HasAudio returns true, so views treat each of these texts as voiced.
		/// </summary>
		public bool HasAudio() => true;

		public void PlayAudio(AudioSource audioSource) => PlayedOn.Add(audioSource);

		public void Dispose() => Disposed = true;
	}

	/// <summary>
	/// A text dictionary that hands out the same voiced text for a key.
	/// </summary>
	internal sealed class VoicedDictionary : GameTextDictionaryVariable
	{
		public readonly Dictionary<string, VoicedText> Texts = new Dictionary<string, VoicedText>();

		/// <summary>
		/// The first request for a key creates the text and later requests return the same
		/// instance, so Texts[key] is the object the dialogue used; a null key throws, as
		/// Dictionary keys cannot be null.
		/// </summary>
		public override IGameText GetText(string key)
		{
			if (!Texts.TryGetValue(key, out var text))
				Texts[key] = text = new VoicedText(key);
			return text;
		}
	}

	public class DialogueViewsTests
	{
		/// <summary>
		/// Invokes the onClick listeners directly, without the event system and without checking
		/// whether the button is interactable.
		/// </summary>
		private static void Click(Button button) => button.onClick.Invoke();

		/// <summary>
		/// Returns the GameObject that DialogueScene.Child gives for this name under the scene's
		/// content; the tests add the view under test to it.
		/// </summary>
		private static GameObject Widget(DialogueScene scene, string name) => DialogueScene.Child(scene.Content, name);

		[Fact]
		public void TheNextStepIndicatorShowsNextThenACrossOnTheLastTextAndNothingBeforeAnswers()
		{
			using var scene = new DialogueScene();
			var next = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var cross = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var go = Widget(scene, "NextStep");
			var image = DialogueScene.Child(go, "Icon").AddComponent<Image>();
			var indicator = go.AddComponent<DialogueNextStepIndicatorView>();
			SerializedFields.Set(indicator, "_typer", scene.Typer);
			SerializedFields.Set(indicator, "_image", image);
			SerializedFields.Set(indicator, "_nextIcon", next);
			SerializedFields.Set(indicator, "_crossIcon", cross);
			// Two texts give the indicator a middle state (next) and a last state (cross).
			var node = DialogueScene.Node("Intro", "Listen", "Closely");
			scene.Manager.StartInteractiveDialogueObservable(node, null).Subscribe();

			scene.TypeFully();
			Assert.True(image.gameObject.activeSelf);
			Assert.Same(next, image.sprite);

			// Continuing to the second text hides the icon until that text has been fully typed
			// again.
			Click(scene.Continue);
			PlayerLoop.RunFrames(1);
			Assert.False(image.gameObject.activeSelf);
			scene.TypeFully();
			Assert.True(image.gameObject.activeSelf);
			Assert.Same(cross, image.sprite);

			Click(scene.Continue);
			// Two frames after the last continue, a question with an answer is started; the
			// indicator must then stay hidden, because the answers are the next step.
			PlayerLoop.RunFrames(2);
			scene.Manager.StartInteractiveDialogueObservable(scene.Question("Question", "Ready?", DialogueScene.Answer("Yes", DialogueAnswerStatus.Default, null)), null).Subscribe();
			scene.TypeFully();
			Assert.False(image.gameObject.activeSelf);
		}

		[Fact]
		public void ThePreviousButtonShowsAnExitIconOnTheFirstTextAndThePreviousIconAfter()
		{
			using var scene = new DialogueScene();
			var go = Widget(scene, "PreviousView");
			var content = DialogueScene.Child(go, "Content");
			var previousIcon = DialogueScene.Child(content, "PreviousIcon");
			var exitIcon = DialogueScene.Child(content, "ExitIcon");
			var view = go.AddComponent<GoToPreviousDialogueFromHistoryButtonView>();
			SerializedFields.Set(view, "_content", content);
			// With _showForFirstDialogue set, the view shows on the first text; the exit icon
			// appears because the dialogue is started as exitable.
			SerializedFields.Set(view, "_showForFirstDialogue", true);
			SerializedFields.Set(view, "_previousIconImageContainer", previousIcon);
			SerializedFields.Set(view, "_exitDialogueImageContainer", exitIcon);
			scene.Manager.StartInteractiveDialogueObservable(DialogueScene.Node("Chat", "One", "Two"), null, isExitable: true).Subscribe();

			scene.TypeFully();
			Assert.True(content.activeSelf);
			Assert.True(exitIcon.activeSelf);
			Assert.False(previousIcon.activeSelf);

			// On the second text there is a history to go back to, so the previous icon replaces
			// the exit icon.
			Click(scene.Continue);
			scene.TypeFully();
			Assert.True(content.activeSelf);
			Assert.False(exitIcon.activeSelf);
			Assert.True(previousIcon.activeSelf);
		}

		[Fact]
		public void OnTheFirstTextOfADialogueThatCannotBeLeftThePreviousButtonStaysHidden()
		{
			using var scene = new DialogueScene();
			var go = Widget(scene, "PreviousView");
			var content = DialogueScene.Child(go, "Content");
			var view = go.AddComponent<GoToPreviousDialogueFromHistoryButtonView>();
			SerializedFields.Set(view, "_content", content);
			// Unlike the test above, _showForFirstDialogue is left unset and the dialogue cannot
			// be left, so the first text offers neither going back nor exiting.
			scene.Manager.StartInteractiveDialogueObservable(DialogueScene.Node("Chat", "One", "Two"), null, isExitable: false).Subscribe();

			scene.TypeFully();

			Assert.False(content.activeSelf);
			Assert.False(scene.Data.IsCurrentDialogueExitable);
		}

		[Fact]
		public void AWrongAnswerShakesTheScreen()
		{
			using var scene = new DialogueScene();
			scene.Content.AddComponent<ShakingAnimator>();
			// The shaker is added by type name through GameType and needs the ShakingAnimator on
			// the content added just above.
			Widget(scene, "Shake").AddComponent(DialogueScene.GameType("Dialogue.Views.ScreenShakerOnDialogueWrongAnswer"));
			var question = scene.Question("Question", "Capital of France?",
				DialogueScene.Answer("Paris", DialogueAnswerStatus.Correct, null),
				DialogueScene.Answer("Lyon", DialogueAnswerStatus.Wrong, null));
			scene.Manager.StartInteractiveDialogueObservable(question, null).Subscribe();
			scene.TypeFully();
			var content = (RectTransform)scene.Content.transform;
			// The content's position at rest; each shake is measured as a departure from it.
			var rest = content.anchoredPosition;

			// A correct answer must leave the content where it was for the three frames checked.
			Click(scene.Answers[0].GetComponent<Button>());
			PlayerLoop.RunFrames(3);
			Assert.Equal(rest, content.anchoredPosition);

			// The same question is started again so that the wrong answer can be clicked.
			scene.Manager.StartInteractiveDialogueObservable(question, null).Subscribe();
			scene.TypeFully();
			Click(scene.Answers[1].GetComponent<Button>());
			var moved = false;
			// A shake can pass back through the rest position on a given frame, so an offset on
			// any of ten frames counts as moved.
			for (int i = 0; i < 10; i++)
			{
				PlayerLoop.RunFrames(1);
				moved |= content.anchoredPosition != rest;
			}
			Assert.True(moved);
		}

		[Fact]
		public void TheHintButtonOpensATooltipWithTheHint()
		{
			using var scene = new DialogueScene();
			var tooltip = new TooltipPrefab("HintTooltip");
			var button = DialogueScene.Child(scene.HintContent, "HintButton");
			button.AddComponent<Button>();
			var opener = button.AddComponent(DialogueScene.GameType("Dialogue.Views.DialogueHintTooltipButton"));
			SerializedFields.Set(opener, "_tooltip", tooltip.Blueprint);
			// The button's position is what the tooltip panel is placed against.
			button.transform.position = new Vector3(300f, 200f, 0f);
			var node = DialogueScene.Node("Riddle", "Keys but no locks?");
			SerializedFields.Set(node, "_hint", new Optional<GameText>(GameText.FromText("You type on it")));
			// The hint content is shown only while this option is on, so the option is set before
			// the dialogue starts.
			DialogueOptions.Instance.DisplayDialogueHintButton.Value = true;
			scene.Manager.StartInteractiveDialogueObservable(node, null).Subscribe();
			scene.TypeFully();
			Assert.True(scene.HintContent.activeSelf);

			Click(button.GetComponent<Button>());
			PlayerLoop.RunFrames(4);

			Assert.True(tooltip.Screen.IsInStack.Value);
			var shown = TooltipPrefab.Find(TooltipManager.Instance.gameObject, "HintTooltip(Clone)");
			Assert.Equal("You type on it", TooltipPrefab.Text(shown, "Text"));
			// The panel keeps the button's x and sits 60 units above it (200 becomes 260).
			Assert.Equal(new Vector3(300f, 260f, 0f), TooltipPrefab.Find(shown, "Panel").transform.position);
			// Closing takes the screen back out of the stack of the shared TooltipManager
			// instance.
			tooltip.Screen.Close();
		}

		[Fact]
		public void TheHintOptionToggleShowsAndSetsTheOption()
		{
			using var scene = new DialogueScene();
			DialogueOptions.Instance.DisplayDialogueHintButton.Value = false;
			var go = new GameObject("HintOption");
			// The object stays inactive until the Toggle exists, so the option view starts up with
			// the toggle already in place.
			go.SetActive(false);
			var toggle = go.AddComponent<Toggle>();
			go.AddComponent(DialogueScene.GameType("Dialogue.Views.DialogueHintDisplayOptionToggle"));
			go.SetActive(true);
			// The toggle starts from the option's value, which is false here.
			Assert.False(toggle.isOn);

			toggle.isOn = true;

			Assert.True(DialogueOptions.Instance.DisplayDialogueHintButton.Value);
			DialogueOptions.Instance.DisplayDialogueHintButton.Value = false;
			Assert.False(toggle.isOn);
			// DialogueOptions.Instance is shared, so the option is left on as the other tests
			// expect.
			DialogueOptions.Instance.DisplayDialogueHintButton.Value = true;
			UnityEngine.Object.Destroy(go);
		}

		[Fact]
		public void TheRepeatButtonReplaysTheVoiceOfTheCurrentText()
		{
			using var scene = new DialogueScene();
			var voice = Widget(scene, "Voice").AddComponent<AudioSource>();
			var repeat = Widget(scene, "Repeat");
			repeat.AddComponent<Button>();
			var button = repeat.AddComponent<DialogueRepeatAudioButton>();
			SerializedFields.Set(button, "_source", voice);
			var dictionary = ScriptableObject.CreateInstance<VoicedDictionary>();
			var node = DialogueScene.Node("Voiced");
			// The node's texts are replaced by one voiced text from the recording dictionary.
			SerializedFields.Set(node, "_texts", new[] { new GameText("intro.hello", dictionary) });
			scene.Manager.StartInteractiveDialogueObservable(node, null).Subscribe();
			scene.TypeFully();

			Click(repeat.GetComponent<Button>());

			// Exactly one play, on the button's source: typing the text did not play this voice
			// anywhere else.
			Assert.Equal(new[] { voice }, dictionary.Texts["intro.hello"].PlayedOn);
		}

		[Fact]
		public void TheTextsOfADialogueAreReleasedWhenItEnds()
		{
			using var scene = new DialogueScene();
			var dictionary = ScriptableObject.CreateInstance<VoicedDictionary>();
			var node = DialogueScene.Node("Voiced");
			SerializedFields.Set(node, "_texts", new[] { new GameText("a", dictionary), new GameText("b", dictionary) });
			scene.Manager.StartInteractiveDialogueObservable(node, null).Subscribe();
			// The first call moves from text "a" to text "b"; "a" must not be released while the
			// dialogue is still running.
			scene.Data.ContinueOrEndDialogue();
			Assert.False(dictionary.Texts["a"].Disposed);

			// The second call ends the dialogue, and every text of the node is then released, not
			// only the current one.
			scene.Data.ContinueOrEndDialogue();

			Assert.True(dictionary.Texts["a"].Disposed);
			Assert.True(dictionary.Texts["b"].Disposed);
		}

		[Fact]
		public void TheAnswerCheatShowsWithACorrectAnswerAndGivesIt()
		{
			using var scene = new DialogueScene();
			// The cheat button is placed beside the answer buttons, under their shared parent.
			var cheat = DialogueScene.Child(scene.Answers[0].transform.parent.gameObject, "Cheat");
			cheat.AddComponent<Button>();
			cheat.AddComponent(DialogueScene.GameType("Dialogue.Views.DialogueMultipleAnswerCheatButton"));
			var right = DialogueScene.Node("Right", "Yes");
			var question = scene.Question("Question", "Which?",
				DialogueScene.Answer("No", DialogueAnswerStatus.Wrong, null),
				DialogueScene.Answer("Yes", DialogueAnswerStatus.Correct, right));
			var answered = new List<DialogueAnswerStatus>();
			scene.Data.OnDialogueAnswer.Subscribe(a => answered.Add(a.status));
			scene.Manager.StartInteractiveDialogueObservable(question, null).Subscribe();
			// Before the question is fully typed, the cheat stays hidden.
			PlayerLoop.RunFrames(1);
			Assert.False(cheat.activeSelf);

			scene.TypeFully();
			Assert.True(cheat.activeSelf);
			Click(cheat.GetComponent<Button>());

			// The cheat gives only the correct answer: one event with status Correct, and the
			// wrong answer is never sent.
			Assert.Equal(new[] { DialogueAnswerStatus.Correct }, answered);
			// The dialogue moves on to the correct answer's next node.
			Assert.Same(right, scene.Data.CurrentDialogue.Value);
			Assert.False(cheat.activeSelf);
		}

		[Fact]
		public void TheOpenAnswerCheatGivesTheHeldAnswerAsCorrect()
		{
			using var scene = new DialogueScene();
			var cheat = DialogueScene.Child(scene.Answers[0], "OpenCheat");
			cheat.AddComponent<Button>();
			cheat.AddComponent(DialogueScene.GameType("Dialogue.Views.DialogueOpenAnswerCheatButton"));
			var right = DialogueScene.Node("Right", "Yes");
			var retry = DialogueScene.Node("Retry", "Again");
			var question = scene.Question("Question", "Type the word",
				DialogueScene.Answer("word", DialogueAnswerStatus.Wrong, right, secondary: retry));
			var answered = new List<DialogueAnswerStatus>();
			scene.Data.OnDialogueAnswer.Subscribe(a => answered.Add(a.status));
			scene.Manager.StartInteractiveDialogueObservable(question, null).Subscribe();
			scene.TypeFully();

			Click(cheat.GetComponent<Button>());

			// The open cheat reports the held answer as Correct and follows its next node, not the
			// secondary retry.
			Assert.Equal(new[] { DialogueAnswerStatus.Correct }, answered);
			Assert.Same(right, scene.Data.CurrentDialogue.Value);
		}
	}
}
