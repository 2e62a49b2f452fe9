/*
 * Builds the lesson scene in a fresh save folder and tears it down again. The constructor sets the
 * save storage to that folder, loads each save holder with its default value, and makes the screen
 * and keyboard. It then adds every component to an inactive LessonManager root and switches it on
 * for one frame. Add sets serialized fields while its object is inactive, so each component wakes
 * with its fields in place. Start, Type and Click run the frames the game's delays need. Dispose
 * destroys what NewObject made, resets the option and the save storage, and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InputSystemTools.VirtualKeyboards;
using Main;
using SaveSystem;
using TMPro;
using Tests.Analytics;
using Tests.JapaneseVirtualKeyboards;
using Tools;
using UIFlow;
using UITools;
using UITools.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.CYRENO.Lessons
{
	/// <summary>
	/// The lesson screen as the game's scene holds it, over the game's data (GameData) and a save folder of
	/// its own: the LessonManager object (screen factory, lesson data, generator, saver, auto-skipper,
	/// completion logger, the unlockers run at a lesson's end), the intro animation, progress bar, back,
	/// continue and skip buttons, the text-answer validator on the kana keyboard with its shake and
	/// sound, and the four exercise panels (reading, flash cards, sentence blocks, conjugation form).
	/// </summary>
	internal sealed class LessonScene : IDisposable
	{
		/// <summary>
		/// Every save holder here loads from this slot, and tests reload it to read what was
		/// written.
		/// </summary>
		public const string Slot = "Slot1";
		/// <summary>
		/// Start returns the GameData itself, so the field holds the started tables.
		/// </summary>
		public readonly GameData Data = new GameData().Start();
		/// <summary>
		/// Each scene gets its own folder, named with a new Guid, so tests never read each other's
		/// saves; Dispose deletes it.
		/// </summary>
		public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "lessons081-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Installs the recording platform and keeps it, so tests can read the events logged during
		/// the scene.
		/// </summary>
		public readonly RecordingAnalyticsPlatform Analytics = RecordingAnalyticsPlatform.Install();
		/// <summary>
		/// One stack is shared by the lesson screen and any screen a test adds.
		/// </summary>
		public readonly UIScreenStack Stack = ScriptableObject.CreateInstance<UIScreenStack>();
		public readonly UIScreen Screen;
		public readonly GameObject Root;
		public readonly LessonDataContainer Lesson;
		public readonly Image ProgressBar;
		public readonly Button Back, Continue, Skip;
		public readonly KanaKeyboardScene Keyboard;
		public readonly AudioSource WrongSound;
		public readonly RectTransform Shaken;
		public readonly TMP_Text ConjugationQuestion, SentenceMeaning;
		/// <summary>
		/// Four word and card slots each; a lesson with fewer words leaves the extra slots
		/// inactive.
		/// </summary>
		public readonly Button[] Words = new Button[4], Cards = new Button[4];
		public readonly Blocks Sentence;

		private readonly List<GameObject> _objects = new List<GameObject>();
		/// <summary>The default colour of the answer elements.</summary>
		private static readonly GameColor DefaultColour = ScriptableObject.CreateInstance<GameColor>();

		public LessonScene()
		{
			Directory.CreateDirectory(SaveFolder);
			// The save storage must point at the empty folder before the loads below, or they
			// would read other saves.
			SaveStorage.SetCurrent(new FileSystemSaveStorage(SaveFolder, SaveFolder));
			foreach (var (save, value) in new (BasicSaveData, object)[] { (Data.LessonsSaved, new SerializableLessonsSavedData()),
				(Data.WordsSaved, null), (Data.ConjugationSaved, new SerializableConjugationSaveData { V = new string[0] }), (Data.LearningWords, null) })
			{
				// WordsSaved and LearningWords get null, so they keep the default value they
				// already have.
				if (value != null)
					SerializedFields.Set(save, "_defaultValue", value);
				save.Load(Slot);
			}
			Screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(Screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(Screen, "_stack", Stack);
			Keyboard = new KanaKeyboardScene();

			Root = NewObject("LessonManager");
			// The root stays inactive until the end of the constructor, so no component wakes
			// before the panels and buttons it uses exist.
			Root.SetActive(false);
			Add<ScreenFactory>(Root, ("_stack", Stack), ("_screenPrefabs", new UIScreenDisplayer[0]));
			Lesson = Root.AddComponent<LessonDataContainer>();
			Add<LessonManager>(Root, ("_lessonScreen", Screen));
			Add<LessonExercicesGenerator>(Root, ("_dictionary", Data.Words), ("_exempleSentences", Data.Sentences),
				("_savedWordData", Data.WordsSaved), ("_dictionaries", Data.Dictionaries));
			Add<LessonSaver>(Root, ("_lessonSavedData", Data.LessonsSaved));
			Add<LessonExerciceAutoSkipper>(Root, ("_lessonSavedData", Data.LessonsSaved));
			Add<LessonCompletionLogger>(Root, ("_lessonsSavedData", Data.LessonsSaved));
			Add<ConjugationLessonFormUnlocker>(Root, ("_savedData", Data.ConjugationSaved));
			Add<WordLessonWordUnlocker>(Root, ("_wordSavedData", Data.WordsSaved), ("_wordsDueDate", Data.LearningWords), ("_dictionary", Data.Words));

			var intro = Child(Root, "Intro");
			var container = Child(intro, "Container");
			Add<LessonStartAnimator>(intro, ("_canvasGroup", container.AddComponent<CanvasGroup>()), ("_image", container.AddComponent<Image>()),
				("_container", container));
			ProgressBar = Add<LessonProgressBarView>(Child(Root, "Progress")).GetComponent<Image>();
			Back = Add<LessonBackButton>(Child(Root, "Back")).GetComponent<Button>();
			Continue = Add<LessonContinueButton>(Child(Root, "Continue")).GetComponent<Button>();
			Skip = Add<LessonSkipTopicButton>(Child(Root, "Skip")).GetComponent<Button>();

			var shake = Child(Root, "Shake");
			// ShakingAnimator moves this transform, and tests read its anchoredPosition.x as the
			// sign of a shake.
			Shaken = shake.GetComponent<RectTransform>();
			shake.AddComponent<ShakingAnimator>();
			var validator = Child(shake, "Validator");
			Add<LessonTextExerciceAnswerValidator>(validator, ("_virtualKeyboard", Keyboard.Data));
			Add<LessonTextExerciceAnswerFeedbackView>(validator, ("_virtualKeyboard", Keyboard.Data));
			shake.AddComponent<WriteReadingExerciceShakingAfterWrongAnswer>();
			var sound = Child(validator, "Sound");
			WrongSound = sound.AddComponent<AudioSource>();
			// A one-sample clip named "wrong"; tests tell the played sounds apart by clip name.
			Add<TextExerciceWrongAnswerSoundHandler>(sound, ("_wrongSound", AudioClip.Create("wrong", 1, 1, 44100, false)));

			var reading = Panel<WriteReadingExercicePanelView>("Reading", out var readingContent);
			// The reading panel is given an entry data container under its content, which holds
			// the word being read.
			SerializedFields.Set(reading, "_entryData", Child(readingContent, "Word").AddComponent<DictionaryEntryDataContainer>());

			var flashCards = Panel<FlashCardAssociationExercicePanelView>("FlashCards", out var cardsContent);
			var handler = Child(cardsContent, "Handler");
			var wordData = new AssociationExerciceWordElementDataContainer[4];
			var cardData = new AssociationExerciceFlashCardElementDataContainer[4];
			// Each slot gets a word element with a text view and a card element with meaning text
			// and an image, all buttons made by Element.
			for (int i = 0; i < 4; i++)
			{
				Words[i] = Element<AssociationExerciceWordAssociableElement>(handler, "Word " + i);
				wordData[i] = Words[i].GetComponent<AssociationExerciceWordElementDataContainer>();
				Add<AssociationExerciceWordElementView>(Words[i].gameObject, ("_text", Child(Words[i].gameObject, "Text").AddComponent<TextMeshProUGUI>()));
				Cards[i] = Element<AssociationExerciceFlashCardAssociableElement>(handler, "Card " + i);
				cardData[i] = Cards[i].GetComponent<AssociationExerciceFlashCardElementDataContainer>();
				Add<AssociationExerciceFlashCardElementView>(Cards[i].gameObject, ("_meaning", Child(Cards[i].gameObject, "Meaning").AddComponent<TextMeshProUGUI>()),
					("_image", Child(Cards[i].gameObject, "Image").AddComponent<Image>()));
			}
			// The handler gets the four card and four word elements in slot order; the panel gets
			// their data containers in the same order.
			Add<AssociationExerciceAssociationHandler>(handler, ("_flashCardElements", Cards.Select(c => c.GetComponent<AssociationExerciceFlashCardAssociableElement>()).ToArray()),
				("_wordElements", Words.Select(w => w.GetComponent<AssociationExerciceWordAssociableElement>()).ToArray()));
			SerializedFields.Set(flashCards, "_wordElementsData", wordData);
			SerializedFields.Set(flashCards, "_flashCardData", cardData);

			var sentence = Panel<PutSentenceInCorrectOrderExercicePanelView>("Sentence", out var sentenceContent);
			SentenceMeaning = Child(sentenceContent, "Meaning").AddComponent<TextMeshProUGUI>();
			// preventIfFail is true here, so a wrong sentence in a lesson doesn't complete its
			// exercise.
			Sentence = new Blocks(this, sentenceContent, fireAuto: true, preventIfFail: true);
			SerializedFields.Set(sentence, "_sentenceMeaningText", SentenceMeaning);
			SerializedFields.Set(sentence, "_answerByBlockDataContainer", Sentence.Data);

			var conjugation = Panel<WriteConjugationExercicePanelView>("Conjugation", out var conjugationContent);
			ConjugationQuestion = Child(conjugationContent, "Question").AddComponent<TextMeshProUGUI>();
			// The keys initialiser is handed the kana keyboard's root, input data and kana data,
			// and the conjugation panel uses it to set up the keys.
			var keys = Add<VirtualKanaKeyboardKeysInitialiser>(Child(conjugationContent, "Keys"), ("_saveWordData", Data.WordsSaved),
				("_limitedKanaKeyboard", Keyboard.Root.GetComponent<VirtualKeyboard>()), ("_keyboardInputData", Keyboard.Data), ("_virtualKeyboardData", Keyboard.Kana));
			SerializedFields.Set(conjugation, "_originFormText", ConjugationQuestion);
			SerializedFields.Set(conjugation, "_keyboardInit", keys);
			SerializedFields.Set(conjugation, "_furiganaSaveData", Data.Furigana);
			Root.SetActive(true);
			// One frame runs the components' first updates before any test step.
			PlayerLoop.RunFrames(1);
		}

		/// <summary>A word lesson of the data tables by prefecture and group (p1g1 to p2g2).</summary>
		public WordLessonData WordLesson(int prefecture, int group) => Data.WordLessons.First(l => l.Prefecture == prefecture && l.Group == group);

		/// <summary>
		/// The exercise the lesson data container currently holds, or null between exercises.
		/// </summary>
		public Exercice Current => Lesson.CurrentExercice.Value;

		public LessonState State => Lesson.CurrentLessonState.Value;

		/// <summary>Starts the lesson as a lesson starter in the world does, then plays its intro animation out.</summary>
		public void Start(LessonData lesson)
		{
			// The call goes through the singleton, which is the LessonManager on Root.
			Singleton<LessonManager>.Instance.StartLesson(lesson);
			PlayerLoop.RunFrames(100);
		}

		/// <summary>Types the answer on the keyboard and submits it; the next exercise comes after the half-second delay.</summary>
		public void Type(string answer)
		{
			Keyboard.Data.SetValue(answer);
			Keyboard.Data.ValidateInput();
			PlayerLoop.RunFrames(20);
		}

		/// <summary>Clicks a button, then runs the frames its handlers wait.</summary>
		public static void Click(Button button, int frames = 2)
		{
			// onClick is invoked directly, so the listeners run even while the button isn't
			// interactable.
			button.onClick.Invoke();
			PlayerLoop.RunFrames(frames);
		}

		/// <summary>
		/// Content starts inactive, and the panel view gets it as _content.
		/// </summary>
		private T Panel<T>(string name, out GameObject content) where T : Component
		{
			var panel = Child(Root, name);
			content = Child(panel, "Content");
			content.SetActive(false);
			return Add<T>(panel, ("_content", content));
		}

		/// <summary>
		/// Image goes on before T; the GameColorApplier and the Button are only fetched after T is
		/// added, with every element sharing one default colour.
		/// </summary>
		private Button Element<T>(GameObject parent, string name) where T : Component
		{
			var element = Child(parent, name);
			element.AddComponent<Image>();
			element.AddComponent<T>();
			SerializedFields.Set(element.GetComponent<GameColorApplier>(), "_color", DefaultColour);
			return element.GetComponent<Button>();
		}

		/// <summary>
		/// A sentence-by-blocks answer as its prefabs hold it: the data container with its pending and
		/// result rows (each block a button that moves it, coloured by the answer), the confirm button with
		/// its displayer, the continue and retry buttons, the shake, the sounds and the reset after a wrong
		/// answer.
		/// </summary>
		internal sealed class Blocks
		{
			public readonly AnswerByBlocksDataContainer Data;
			public readonly Transform Pending, Result;
			public readonly Button Confirm, ContinueButton, Retry;
			public readonly AudioSource Sound;
			public readonly RectTransform Shaken;

			public Blocks(LessonScene scene, GameObject parent, bool fireAuto, bool preventIfFail)
			{
				var root = scene.Child(parent, "Blocks");
				Shaken = root.GetComponent<RectTransform>();
				root.AddComponent<ShakingAnimator>();
				var go = scene.Child(root, "Answer");
				// A new child is active. Its state is saved, the object is kept inactive while the
				// answer components are added, and then it is restored.
				bool active = go.activeSelf;
				go.SetActive(false);
				Data = scene.Add<AnswerByBlocksDataContainer>(go, ("_fireCompleteAuto", fireAuto), ("_preventFireAutoIfFail", preventIfFail));
				scene.Add(go, "PutSentenceInCorrectOrderExerciceShakingWrongAnswer");
				scene.Add<AnswerByBlockReseterAfterWrongAnswer>(go, ("_delaySec", 1f));
				Sound = go.AddComponent<AudioSource>();
				scene.Add<PutSentenceInCorrectOrderExerciceSoundHandler>(go, ("_wrongSound", AudioClip.Create("wrong", 1, 1, 44100, false)),
					("_correctSound", AudioClip.Create("right", 1, 1, 44100, false)));
				Pending = Row(scene, go, "Pending", false);
				Result = Row(scene, go, "Result", true);
				Confirm = scene.Add(scene.Child(go, "Confirm"), "PutSentenceInCorrectOrderConfirmButton").GetComponent<Button>();
				scene.Add(scene.Child(go, "ConfirmDisplayer"), "PutSentenceInCorrectOrderConfirmButtonDisplayer", ("_confirmButton", Confirm.gameObject));
				ContinueButton = scene.Child(go, "Continue").AddComponent<PutSentenceInCorrectOrderContinueButton>().GetComponent<Button>();
				Retry = scene.Add(scene.Child(go, "Retry"), "PutSentenceInCorrectOrderRetryButton", ("_hideAfterUse", true)).GetComponent<Button>();
				go.SetActive(active);
			}

			/// <summary>
			/// Builds a block prefab, marked as result or pending, and a row whose instancier makes
			/// the row's buttons from it.
			/// </summary>
			private static Transform Row(LessonScene scene, GameObject parent, string name, bool isResult)
			{
				var block = Prefabs.Create(name + "Block");
				block.AddComponent<RectTransform>();
				block.AddComponent<Image>();
				SerializedFields.Set(block.AddComponent<AnswerByBlockElementDataContainer>(), "_isResult", isResult);
				block.AddComponent<AnswerByBlockElementMoveButton>();
				SerializedFields.Set(block.AddComponent<GameColorApplier>(), "_color", DefaultColour);
				// The feedback view class is fetched by name from the game's assembly, as it isn't
				// reachable by type here.
				block.AddComponent(typeof(LessonManager).Assembly.GetType("AnswerByBlockElementFeedbackView"));
				var row = scene.Child(parent, name);
				scene.Add<AnswerByBlockButtonInstancier>(row, ("_answerButtonPrefab", block), ("_isResult", isResult));
				return row.transform;
			}

			private static AnswerByBlockElementDataContainer Element(Transform block) => block.GetComponent<AnswerByBlockElementDataContainer>();

			/// <summary>The blocks shown in a row, in order: the text of each, "_" for an empty result slot.</summary>
			public static string[] Texts(Transform row) => row.Cast<Transform>().Where(t => t.gameObject.activeSelf)
				.Select(t => Element(t).Block.Value?.ToString() ?? "_").ToArray();

			/// <summary>Clicks the pending block with this text.</summary>
			public void Move(string text) => Click(Pending.Cast<Transform>().First(t => t.gameObject.activeSelf
				&& Element(t).Block.Value?.ToString() == text && !Element(t).IsBlockInResult.Value).GetComponent<Button>());

			/// <summary>Colour of the result blocks after an answer: R right, W wrong.</summary>
			public string Colours() => string.Concat(Result.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<Image>().color)
				.Select(c => c == ColorConstants.Instance.CorrectColor ? 'R' : c == ColorConstants.Instance.WrongColor ? 'W' : '-'));
		}

		public GameObject NewObject(string name)
		{
			// Only objects made here are listed for Dispose; children go with their parent.
			var gameObject = new GameObject(name, typeof(RectTransform));
			_objects.Add(gameObject);
			return gameObject;
		}

		public GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name, typeof(RectTransform));
			// false keeps the child's local position, rotation and scale as they are under the new
			// parent.
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>Adds the component with its serialized fields set before it wakes, as a scene's would be.</summary>
		public T Add<T>(GameObject gameObject, params (string Field, object Value)[] fields) where T : Component
			=> (T)Add(gameObject, typeof(T), fields);

		/// <summary>The same for a component class the game declares internal, by its name.</summary>
		public Component Add(GameObject gameObject, string type, params (string Field, object Value)[] fields)
			=> Add(gameObject, typeof(LessonManager).Assembly.GetType(type), fields);

		private static Component Add(GameObject gameObject, Type type, (string Field, object Value)[] fields)
		{
			// Unity delays Awake and OnEnable of a component added to an inactive object until it
			// is activated, so the fields below are set first. The object's own active state is
			// then restored.
			bool active = gameObject.activeSelf;
			gameObject.SetActive(false);
			var component = gameObject.AddComponent(type);
			foreach (var (field, value) in fields)
				SerializedFields.Set(component, field, value);
			gameObject.SetActive(active);
			return component;
		}

		public void Dispose()
		{
			// Destroys only the root objects made by NewObject, which takes their children with
			// them.
			foreach (var gameObject in _objects)
				UnityEngine.Object.Destroy(gameObject);
			Keyboard.Destroy();
			// The option is global, and the blocks test turns manual validation on, so it is reset
			// for the next test.
			GameOptions.Instance.ManualValidationForSentenceBlock.Value = false;
			Data.Dispose();
			// Save storage goes back to its default before the folder is deleted; an IOException
			// on the delete is ignored.
			SaveStorage.ResetToDefault();
			try
			{
				Directory.Delete(SaveFolder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
