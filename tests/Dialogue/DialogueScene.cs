/*
 * Builds, for one test, the dialogue manager hierarchy and the assets it reads, and tears them
 * down on Dispose. The constructor keeps Root inactive while it adds each component and sets its
 * serialized fields. It activates Root last, so every component wakes with its references already
 * in place. Tests drive the manager through the public fields, author nodes and answers with the
 * static helpers, and call TypeFully to advance frames until typing and the widgets' wait are
 * over.
 */
using System;
using Dialogue;
using Dialogue.Views;
using Tests.Tools;
using TextTools;
using TMPro;
using Tools;
using UIFlow;
using UITools.Animation;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Tests.Dialogue
{
	/// <summary>
	/// The dialogue manager as the first scene holds it (with the interactive dialogue screen and its
	/// widgets under it, and the info screen), the holder assets, and helpers to author dialogue nodes.
	/// </summary>
	internal sealed class DialogueScene : IDisposable
	{
		// The player loop advances time by 1/30 s per frame.
		public const int FramesPerSecond = 30;

		/// <summary>
		/// Temporary data folder for the test, disposed last in Dispose.
		/// </summary>
		private readonly TempDataFolder _folder = new TempDataFolder();

		/// <summary>
		/// Both screens share this stack, so closing all of it closes whichever dialogue screen is
		/// open.
		/// </summary>
		public readonly UIScreenStack Stack = ScriptableObject.CreateInstance<UIScreenStack>();
		public readonly UIScreen InteractiveScreen;
		public readonly UIScreen InfoScreen;
		/// <summary>
		/// Current holds the node being shown and is null after a dialogue ends. Finished receives
		/// each node as it ends, and the reaction components watch it.
		/// </summary>
		public readonly ReactiveDialogueNodeDataHolder Current = ScriptableObject.CreateInstance<ReactiveDialogueNodeDataHolder>();
		public readonly ReactiveDialogueNodeDataHolder Finished = ScriptableObject.CreateInstance<ReactiveDialogueNodeDataHolder>();
		/// <summary>
		/// This answer type is given to the answers view as its multiple choice type, and Question
		/// puts it on the nodes it builds.
		/// </summary>
		public readonly AnswerType MultipleChoice = ScriptableObject.CreateInstance<AnswerType>();
		public readonly GameObject Root;
		public readonly DialogueManager Manager;
		public readonly DialogueDataContainer Data;
		public readonly GameTextDataContainer Name;
		public readonly ReactiveSpriteDataContainer Portrait;
		public readonly TMP_Text Text;
		public readonly TextTyper Typer;
		public readonly GameObject Content;
		public readonly Button Continue;
		public readonly Button Previous;
		public readonly GameObject ExitContent;
		public readonly GameObject HintContent;
		/// <summary>
		/// Three answer slots. A question with fewer answers leaves the remaining slots inactive.
		/// </summary>
		public readonly GameObject[] Answers = new GameObject[3];
		/// <summary>
		/// Receives the answer sounds, and its OneShots list records each clip played.
		/// </summary>
		public readonly AudioSource AnswerAudio;
		public readonly GameSound CorrectSound;
		public readonly GameSound WrongSound;

		public DialogueScene()
		{
			var layer = ScriptableObject.CreateInstance<UIScreenLayer>();
			InteractiveScreen = NewScreen("InteractiveDialogue", layer);
			InfoScreen = NewScreen("InfoDialogue", layer);
			CorrectSound = NewSound("dialogue070-correct");
			WrongSound = NewSound("dialogue070-wrong");

			// Root stays inactive until every field is set, so nothing added under it wakes early.
			Root = new GameObject("DialogueManager");
			Root.SetActive(false);
			Name = new GameObject("Name").AddComponent<GameTextDataContainer>();
			Name.transform.SetParent(Root.transform, false);
			Portrait = new GameObject("Portrait").AddComponent<ReactiveSpriteDataContainer>();
			Portrait.transform.SetParent(Root.transform, false);
			var screen = Child(Root, "Screen");
			Content = Child(screen, "Content");
			var text = Child(Content, "Text");
			ExitContent = Child(Content, "ExitContent");
			var continueGo = Child(Content, "Continue");
			var previousGo = Child(Content, "Previous");
			var answers = Child(Content, "Answers");
			var hint = Child(Content, "Hint");
			HintContent = Child(hint, "HintContent");
			for (int i = 0; i < Answers.Length; i++)
				Answers[i] = Child(answers, "Answer" + i);
			// One Label child per slot. Their text components are added in the answer loop further
			// down.
			var labels = Array.ConvertAll(Answers, a => Child(a, "Label"));

			Manager = Root.AddComponent<DialogueManager>();
			// DialogueDataContainer is fetched rather than added, because it is already on Root
			// once DialogueManager is added.
			Data = Root.GetComponent<DialogueDataContainer>();
			SerializedFields.Set(Data, "_currentDialogueData", Current);
			SerializedFields.Set(Data, "_endDialogueData", Finished);
			SerializedFields.Set(Manager, "_nameData", Name);
			SerializedFields.Set(Manager, "_portraitData", Portrait);
			SerializedFields.Set(Manager, "_infoDialogueScreen", InfoScreen);
			SerializedFields.Set(Manager, "_interactiveDialogueScreen", InteractiveScreen);

			var fade = Content.AddComponent<FadeAnimator>();
			var displayer = screen.AddComponent<UIScreenDisplayer>();
			SerializedFields.Set(displayer, "_screen", InteractiveScreen);
			SerializedFields.Set(displayer, "_content", Content);
			// The fade on Content is the displayer's only animator.
			SerializedFields.Set(displayer, "_animators", new BasicReversedAnimator[] { fade });

			// A 360 by 45 text box with paged overflow, so a text too long for the box is split
			// into pages.
			Text = text.AddComponent<TextMeshProUGUI>();
			((RectTransform)text.transform).sizeDelta = new Vector2(360f, 45f);
			Text.overflowMode = TextOverflowModes.Page;
			Typer = text.AddComponent<TextTyper>();
			text.AddComponent<DialogueTextView>();
			var history = Content.AddComponent<DialogueHistoryHandler>();
			SerializedFields.Set(history, "_typer", Typer);
			var exiter = Content.AddComponent<DialogueExiterView>();
			SerializedFields.Set(exiter, "_content", ExitContent);
			AnswerAudio = Content.AddComponent<AudioSource>();
			var sounds = Content.AddComponent<DialogueAnswerSoundHandler>();
			SerializedFields.Set(sounds, "_correctSound", CorrectSound);
			SerializedFields.Set(sounds, "_wrongSound", WrongSound);

			Continue = continueGo.AddComponent<Button>();
			continueGo.AddComponent<ContinueDialogueButton>();
			Previous = previousGo.AddComponent<Button>();
			// The previous button's component is looked up by name, like the other types that the
			// tests cannot reference directly.
			previousGo.AddComponent(GameType("Dialogue.Views.GoToPreviousDialogueFromHistoryButton"));

			var containers = new DialogueAnswerDataContainer[Answers.Length];
			for (int i = 0; i < Answers.Length; i++)
			{
				containers[i] = Answers[i].AddComponent<DialogueAnswerDataContainer>();
				Answers[i].AddComponent<Button>();
				Answers[i].AddComponent<DialogueAnswerButton>();
				labels[i].AddComponent<TextMeshProUGUI>();
				labels[i].AddComponent<DialogueAnswerTextView>();
			}
			// The answers view gets the typer, the multiple choice type and the three containers
			// in slot order.
			var answersView = answers.AddComponent(GameType("Dialogue.Views.DialogueMultipleAnswersView"));
			SerializedFields.Set(answersView, "_dialogueTyper", Typer);
			SerializedFields.Set(answersView, "_multipleChoiceType", MultipleChoice);
			SerializedFields.Set(answersView, "_answerDataContainers", containers);

			// The hint displayer gets HintContent to show or hide, and the same typer as the text.
			var hintDisplayer = hint.AddComponent(GameType("Dialogue.Views.DialogueHintDisplayer"));
			SerializedFields.Set(hintDisplayer, "_content", HintContent);
			SerializedFields.Set(hintDisplayer, "_dialogueTyper", Typer);

			// Activating last wakes every component with its fields already set.
			Root.SetActive(true);
		}

		/// <summary>
		/// Looks up a type by its full name in the assembly that holds DialogueManager. Passing
		/// true makes a wrong name throw instead of returning null.
		/// </summary>
		public static Type GameType(string name) => typeof(DialogueManager).Assembly.GetType(name, true);

		/// <summary>
		/// Each screen gets the layer passed in and the scene's shared Stack.
		/// </summary>
		private UIScreen NewScreen(string name, UIScreenLayer layer)
		{
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			screen.name = name;
			SerializedFields.Set(screen, "_layer", layer);
			SerializedFields.Set(screen, "_stack", Stack);
			return screen;
		}

		private static GameSound NewSound(string key)
		{
			// A short clip: 4410 samples on one channel at 44100 Hz is 0.1 s. It is named after
			// its key, which is the name that the one-shot assertions compare, and the GameSound
			// points at it by that key.
			Addressables.Register(key, AudioClip.Create(key, 4410, 1, 44100, false));
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio(key));
			return sound;
		}

		public static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>
		/// One text per string and an empty answers array. With no strings the node has zero texts.
		/// </summary>
		public static DialogueNodeData Node(string name, params string[] texts)
		{
			var node = ScriptableObject.CreateInstance<DialogueNodeData>();
			node.name = name;
			SerializedFields.Set(node, "_texts", Array.ConvertAll(texts, GameText.FromText));
			SerializedFields.Set(node, "_answers", new DialogueAnswer[0]);
			return node;
		}

		/// <summary>
		/// _secondaryDialogue is set only when a node is given, so without one the answer has no
		/// secondary node.
		/// </summary>
		public static DialogueAnswer Answer(string text, DialogueAnswerStatus status, DialogueNodeData next, DialogueNodeData secondary = null, bool dontGoToNext = false)
		{
			var answer = new DialogueAnswer();
			SerializedFields.Set(answer, "_text", GameText.FromText(text));
			SerializedFields.Set(answer, "_status", status);
			SerializedFields.Set(answer, "_dialogue", next);
			if (secondary != null)
				SerializedFields.Set(answer, "_secondaryDialogue", new Optional<DialogueNodeData>(secondary));
			SerializedFields.Set(answer, "_dontGoToNextDialogue", dontGoToNext);
			return answer;
		}

		/// <summary>
		/// A question is a one-text node carrying the multiple choice answer type, which the
		/// answers view matches against.
		/// </summary>
		public DialogueNodeData Question(string name, string text, params DialogueAnswer[] answers)
		{
			var node = Node(name, text);
			SerializedFields.Set(node, "_answerType", MultipleChoice);
			SerializedFields.Set(node, "_answers", answers);
			return node;
		}

		/// <summary>Runs frames until the dialogue text is fully typed, and the 0.3 s the widgets wait after it.</summary>
		public void TypeFully()
		{
			// Runs frames until the typer is fully typed and no longer typing, capped at 300
			// frames (10 s at 30 fps) so a typer that never finishes still lets the test go on.
			// Then it runs the 0.3 s wait, which is 9 frames, plus one more.
			for (int i = 0; i < 300 && !(Typer.IsFullyTyped && !Typer.IsTyping); i++)
				PlayerLoop.RunFrame();
			PlayerLoop.RunFrames(FramesPerSecond / 3 + 1);
		}

		/// <summary>
		/// The first TMP_Text under an answer slot, which is its label.
		/// </summary>
		public string Label(int answer) => Answers[answer].GetComponentInChildren<TMP_Text>().text;

		/// <summary>
		/// Destroys the hierarchy, runs a frame so the destruction takes effect, and then disposes
		/// the folder.
		/// </summary>
		public void Dispose()
		{
			Object.Destroy(Root);
			PlayerLoop.RunFrames(1);
			_folder.Dispose();
		}
	}
}
