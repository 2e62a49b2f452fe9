/*
 * Builds the test, focus-test and battle screens in code from game components, each added by type
 * with its serialized fields, around one GameData instance that all screens share. Every screen is
 * a UIScreen of the same stack and layer. Generated tests reach the screen's starter through the
 * Current variable, and results reach the summary through Result. Callers create the scene, add
 * the screens they need with WithTestScreen, WithFocusScreen or WithBattle, then drive it by
 * object name through Find, Click, Text, Shown and Answer. Dispose destroys Root, Summary and
 * Focus, runs one frame, then disposes the data.
 */
using System;
using System.Linq;
using InputSystemTools.VirtualKeyboards;
using Japanese.VirtualKeyboards;
using Popups;
using Tests.InputSystemTools;
using Tests.Popups;
using TMPro;
using Tools;
using Tools2D.NPC;
using UIFlow;
using UITools.Animation;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Tests.CYRENO.TestRunner
{
	/// <summary>
	/// The test screens over the game's data (GameData, its words unlocked): the test views (four choice
	/// buttons, the open answer on an eight-key kana keyboard, progress, next, don't know, stop, sounds,
	/// shaken panel, the answer shown after a question) on the test screen (with its starter, savers and
	/// summary), or in the battle screen prefab that the BattleManager object's screen factory creates;
	/// the focus-test screen that generates tests.
	/// </summary>
	internal sealed class TestScene : IDisposable
	{
		/// <summary>
		/// Started at construction, and every screen reads its dictionaries and saved data from it.
		/// </summary>
		public readonly GameData Data = new GameData().Start();
		public readonly UIScreenStack Stack = ScriptableObject.CreateInstance<UIScreenStack>();
		public readonly UIScreenLayer Layer = ScriptableObject.CreateInstance<UIScreenLayer>();
		/// <summary>
		/// The generator button writes the new test here, and the test screen's starter reads it.
		/// </summary>
		public readonly LanguageTestVariable Current = ScriptableObject.CreateInstance<LanguageTestVariable>();
		/// <summary>
		/// Filled by the summary panel opener when a test ends, and read by the summary's data
		/// setter.
		/// </summary>
		public readonly LanguageTestResultVariable Result = ScriptableObject.CreateInstance<LanguageTestResultVariable>();
		/// <summary>
		/// One-sample clips, compared by identity with the one-shots that the Sounds object's
		/// AudioSource recorded.
		/// </summary>
		public readonly AudioClip RightSound = AudioClip.Create("right", 1, 1, 44100, false), WrongSound = AudioClip.Create("wrong", 1, 1, 44100, false);
		public readonly InputActionAsset Actions = InputScene.NewActions();
		public PopupPrefab Popup;
		public UIScreen Screen, SummaryScreen;
		public GameObject Root, Summary, Focus;
		public TestDataContainer Test;
		public FocusTestDataContainer FocusData;
		/// <summary>
		/// Set by WithFocusScreen; the other builders leave them unset.
		/// </summary>
		public FocusTestType Vocabulary, Grammar, Kanji, Conjugation;

		public TestScene(bool unlockWords = true)
		{
			// Skipped when a test must see the state before any word is unlocked. UnlockWords can
			// still be called later.
			if (unlockWords)
				UnlockWords();
		}

		public void UnlockWords()
		{
			// Unlocks each key of this fixed list, passing false as the second argument.
			foreach (var key in "K00001 K00101 K00004 K00300 K00135 K00048 K00076 K00301 K00191 K00200 K00111 K01051 K00932".Split(' '))
				Data.WordsSaved.UnlockWord(key, false);
		}

		/// <summary>A screen of the stack's one layer: the screens the test opens replace each other.</summary>
		public UIScreen NewScreen(string name)
		{
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			screen.name = name;
			SerializedFields.Set(screen, "_layer", Layer);
			SerializedFields.Set(screen, "_stack", Stack);
			return screen;
		}

		/// <summary>The test screen and the summary screen that replaces it when a test ends.</summary>
		public TestScene WithTestScreen()
		{
			Screen = NewScreen("Test");
			SummaryScreen = NewScreen("Summary");
			Root = new GameObject("TestScreen");
			// Root stays inactive until every component has its fields, so each one finds them
			// when enabled.
			Root.SetActive(false);
			Test = Root.AddComponent<TestDataContainer>();
			Root.AddComponent<TestNextQuestionAutoStarter>();
			// The displayer shows the Views content for Screen, with an empty animator array.
			Add<UIScreenDisplayer>(Root, ("_screen", Screen), ("_content", Views(Root)), ("_animators", new BasicReversedAnimator[0]));
			Add<TestStarterOnScreenOpened>(Root, ("_currentTest", Current));
			Add<TestElementsDueDateUpdater>(Root, ("_wordsDueDate", Data.LearningWords));
			Root.AddComponent<TestResultSaver>();
			// The opener is given SummaryScreen and the Result variable it fills when the test
			// ends.
			Add<TestSummaryPanelOpener>(Root, ("_testSummaryScreen", SummaryScreen), ("_resultVariable", Result));
			Summary = new GameObject("Summary");
			Summary.SetActive(false);
			Add<WordListDataContainer>(Summary, ("_wordsDueDate", Data.LearningWords));
			Summary.AddComponent<TestSummaryDataContainer>();
			Add<TestSummaryDataSetterFromVariable>(Summary, ("_resultVariable", Result));
			Root.SetActive(true);
			Summary.SetActive(true);
			// One frame lets the components of both roots start before the caller drives them.
			PlayerLoop.RunFrames(1);
			return this;
		}

		/// <summary>
		/// The focus-test screen: the data container with the picked words, kanji and grammar entry, the type
		/// dropdowns, the list of the type's forms (origin and destination toggles) and the start button.
		/// </summary>
		public TestScene WithFocusScreen(TestQuestionType vocabulary)
		{
			// Builds a FocusTestType asset with a display name, an order and its allowed question
			// types. Only the vocabulary type takes its question types from the caller; the other
			// three are fixed.
			FocusTestType Type(string name, int order, TestQuestionType allowed)
				=> GameData.Asset<FocusTestType>(("_displayName", GameText.FromText(name)), ("_displayOrder", order), ("_allowedQuestions", allowed));
			(Vocabulary, Grammar, Kanji, Conjugation) = (Type("Vocabulary", 0, vocabulary), Type("Grammar", 1, TestQuestionType.PutSentenceInCorrectOrder),
				Type("Kanji", 2, TestQuestionType.WordReadingOpen), Type("Conjugation", 3, TestQuestionType.ConjugateOpen));
			Focus = new GameObject("Focus", typeof(RectTransform));
			Focus.SetActive(false);
			// Holds the picked elements and the conjugation settings that the start button and the
			// views read. Vocabulary is the type selected at first.
			FocusData = Add<FocusTestDataContainer>(Focus, ("_dictionary", Data.Words), ("_wordSavedData", Data.WordsSaved), ("_defaultTestType", Vocabulary),
				("_conjugationTestType", Conjugation), ("_verb", Data.Verb), ("_iAdjectives", Data.IAdjective), ("_naAdjective", Data.NaAdjective), ("_desu", Data.Desu));
			Focus.AddComponent<KanjiModelListDataContainer>();
			Focus.AddComponent<DictionaryEntryListDataContainer>();
			Add<WordListDataContainer>(Focus, ("_wordsDueDate", Data.LearningWords), ("_selectFirstWord", false));
			var types = GameData.Asset<FocusTestTypeArrayDataHolder>();
			// The types are given out of order; the dropdown lists them by display order, with
			// Vocabulary first.
			types.SetValue(new[] { Conjugation, Kanji, Grammar, Vocabulary });
			Add<FocusTestTypeSelectionDropdown>(Child(Focus, "Type"), ("_focusTestTypeList", types));
			// In this order, the conjugable types are the dropdown's indexes 0 to 3.
			Add<FocusTestConjugableTypeDropdown>(Child(Focus, "ConjugableType"), ("_types", new[] { Data.Verb, Data.IAdjective, Data.NaAdjective, Data.Desu }));
			// The form row is the recycling list's template, and each row gets one toggle for
			// origin and one for destination.
			var row = Prefabs.Create("FormRow");
			row.AddComponent<UnlockableConjugationFormDataContainer>();
			Add<FocusTestConjugationFormSelectionToggle>(Child(row, "Origin"), ("_isOrigin", true));
			Add<FocusTestConjugationFormSelectionToggle>(Child(row, "Destination"), ("_isOrigin", false));
			var forms = Child(Focus, "Forms");
			forms.AddComponent<RecyclingListView>().ChildObj = row.AddComponent<RecyclingListViewItem>();
			// NoForm is the element shown when the list has no form to show.
			Add<FocusTestConjugableFormListView>(forms, ("_conjugationSavedData", Data.ConjugationSaved), ("_noResultElement", Child(Focus, "NoForm")));
			var start = Child(Focus, "Start");
			Add<FocusTestGenerator>(start, ("_grammar", Grammar), ("_conjugation", Conjugation), ("_kanji", Kanji), ("_vocabulary", Vocabulary),
				("_wordSavedData", Data.WordsSaved), ("_exempleSentences", Data.Sentences), ("_dictionaries", Data.Dictionaries), ("_conjugationSavedData", Data.ConjugationSaved));
			Add<TestGeneratorButton>(start, ("_currentTestVariable", Current));
			// The enabler sits on Start, beside the generator and the button that writes Current.
			start.AddComponent<FocusTestStartButtonEnabler>();
			Focus.SetActive(true);
			PlayerLoop.RunFrames(1);
			return this;
		}

		/// <summary>The battle manager object and the battle screen prefab (VS intro, hearts, start, flee, retry, score).</summary>
		public BattleManager WithBattle(BattleSavedDataHolder saved)
		{
			Screen = NewScreen("Battle");
			// The confirmation popup used by the battle's back handler.
			Popup = new PopupPrefab("Flee");
			var prefab = Prefabs.Create("BattleScreen");
			var content = Views(prefab);
			// The displayer stays on the prefab, which is handed to the ScreenFactory below.
			var displayer = Add<UIScreenDisplayer>(prefab, ("_screen", Screen), ("_content", content), ("_animators", new BasicReversedAnimator[0]));
			var intro = Child(content, "Intro");
			var vs = Child(intro, "VS");
			var fade = Child(intro, "Fade");
			Add<BattleStartAnimator>(intro, ("_canvas", intro.AddComponent<Canvas>()), ("_canvasGroup", fade.AddComponent<CanvasGroup>()),
				("_fadeImageTransform", fade.GetComponent<RectTransform>()), ("_vsScreenContainer", vs));
			// The VS container starts inactive.
			vs.SetActive(false);
			Add<BattleVSScreenAnimator>(vs, ("_vsBarAnimation", Child(vs, "Bar").AddComponent<ScaleAnimator>()),
				("_vsTextAnimation", Child(vs, "Versus").AddComponent<ScaleAnimator>()), ("_challengeTextAnimation", Child(vs, "Challenge").AddComponent<ScaleAnimator>()),
				("_screenAnimation", Child(vs, "Screen").AddComponent<ScaleAnimator>()), ("_fadeAnimator", Child(vs, "Fade").AddComponent<FadeAnimator>()),
				("_content", Child(vs, "VSContent")));
			// Three hearts, each getting a ScaleAnimator before its BattleHeartView.
			var hearts = Enumerable.Range(0, 3).Select(i => Child(content, "Heart" + i)).ToArray();
			Add<BattleHeartsDisplayView>(Child(content, "Hearts"), ("_hearts", hearts.Select(h => { h.AddComponent<ScaleAnimator>(); return h.AddComponent<BattleHeartView>(); }).ToArray()));
			// Each widget's content is made visible in one battle state: start in Introduction,
			// flee in Test, and retry and score in EndDialogue.
			StateWidget(content, "StartContent", BattleState.Introduction).AddComponent<StartBattleTestButton>();
			StateWidget(content, "FleeContent", BattleState.Test).AddComponent<FleeBattleButton>();
			var end = StateWidget(content, "EndContent", BattleState.EndDialogue);
			end.AddComponent<BattleRetryButton>();
			Child(end, "Score").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<BattleScoreValueView>();

			Root = new GameObject("BattleManager");
			Root.SetActive(false);
			Test = Root.AddComponent<TestDataContainer>();
			Root.AddComponent<BattleDataContainer>();
			// The factory holds the prefab's displayer and the shared stack.
			Add<ScreenFactory>(Root, ("_screenPrefabs", new[] { displayer }), ("_stack", Stack));
			var manager = Add<BattleManager>(Root, ("_battleScreen", Screen));
			Add<BattleTestGenerator>(Root, ("_savedWords", Data.WordsSaved), ("_wordsDueDate", Data.LearningWords), ("_wordDictionary", Data.Words),
				("_exempleSentences", Data.Sentences), ("_dictionaries", Data.Dictionaries), ("_conjugationSavedData", Data.ConjugationSaved));
			Root.AddComponent<BattleTimer>();
			Root.AddComponent<BattleGoToNextQuestionAutoStarter>();
			Add<TestElementsDueDateUpdater>(Root, ("_wordsDueDate", Data.LearningWords));
			Add<BattleResultSaver>(Root, ("_battleSavedData", saved));
			// The back handler uses UI/Cancel from the scene's own action asset, the Flee popup
			// and the battle screen.
			Add<BattleExitWithBackHandler>(Root, ("_confirmationPopup", Popup.Blueprint), ("_confirmationText", GameText.FromText("Flee?")),
				("_yes", GameText.FromText("Yes")), ("_no", GameText.FromText("No")), ("_backAction", InputScene.Ref(Actions, "UI/Cancel")),
				("_stack", Stack), ("_battleScreen", Screen));
			Root.SetActive(true);
			PlayerLoop.RunFrames(1);
			return manager;
		}

		/// <summary>
		/// Builds a battle asset with its NPC and test config. Questions are limited to the two
		/// open reading-from-meaning types, and words sets _wordsMaxTestedNumber.
		/// </summary>
		public static BattleData NewBattle(string key, int prefecture, int[] groups, int words = 4, bool grammar = true)
		{
			var config = GameData.Asset<BattleTestConfigData>(("_wordsMaxTestedNumber", words), ("_wordsFromPrefecturePrc", 1f), ("_allowGrammar", grammar),
				("_questionTypes", TestQuestionType.WordReadingFromMeaningOpen | TestQuestionType.WordReadingFromMeaningOpenWithoutExempleSentence));
			var npc = GameData.Asset<NPCData>(("_key", key), ("_npcName", GameText.FromText("Rival " + key)));
			// _endDialogues holds two texts.
			var battle = GameData.Asset<BattleData>(("_key", key), ("_npcData", npc), ("_prefecture", prefecture), ("_groups", groups), ("_testConfig", config),
				("_introductionText", GameText.FromText("Let's fight!")), ("_endDialogues", new[] { GameText.FromText("You won."), GameText.FromText("You lost.") }));
			// The asset is named after its key.
			battle.name = key;
			return battle;
		}

		/// <summary>Starts a battle, plays its intro out, makes the given mistakes then answers the rest rightly.</summary>
		public BattleDataContainer PlayBattle(BattleData battle, int mistakes)
		{
			Singleton<BattleManager>.Instance.StartBattle(battle);
			// 180 frames let the intro play out before the start button is clicked.
			PlayerLoop.RunFrames(180);
			Click("StartContent");
			PlayerLoop.RunFrames(1);
			// Stops early if the test ends before all the mistakes are made.
			for (int i = 0; i < mistakes && Test.IsTestRunning; i++)
			{
				Answer(false);
				Click("Next");
			}
			// Then answers rightly, 20 frames apart, until the test is no longer running.
			while (Test.IsTestRunning)
			{
				Answer(true);
				PlayerLoop.RunFrames(20);
			}
			return Root.GetComponent<BattleDataContainer>();
		}

		/// <summary>Answers the question on screen rightly or wrongly, as a click or a typed answer would.</summary>
		public void Answer(bool right) => Test.AnswerCurrentQuestion(right ? Test.CurrentQuestion.Value.Answer.GetFirstAnswer() : "x");

		/// <summary>
		/// Builds the test views under a Content child of root and returns that child. It is used
		/// for both the test screen and the battle prefab.
		/// </summary>
		private GameObject Views(GameObject root)
		{
			var content = Child(root, "Content");
			Add<TestProgressBarView>(Child(content, "Progress"));
			var shake = Child(content, "Shake");
			shake.AddComponent<TestWrongAnswerShakingAnimator>();
			var choices = Child(shake, "MultipleChoice");
			var choiceContent = Child(choices, "Choices");
			// Four choice buttons named Choice0 to Choice3. Each gets its feedback view, added by
			// type name, with an Info child.
			for (int i = 0; i < 4; i++)
			{
				var choice = Child(choiceContent, "Choice" + i);
				choice.AddComponent<Image>();
				Add<QuestionMultipleAnswerButton>(choice, ("_text", Child(choice, "Label").AddComponent<TextMeshProUGUI>()));
				Add(choice, "MultipleChoiceAnswerButtonFeedbackView", ("_infoButtonContainer", Child(choice, "Info")));
			}
			Add<MultipleChoiceAnswerView>(choices, ("_content", choiceContent));

			var open = Child(content, "OpenAnswer");
			var keyboard = Child(open, "Keyboard");
			var typed = keyboard.AddComponent<VirtualKeyboardInputData>();
			keyboard.AddComponent<VirtualKeyboard>();
			var kana = keyboard.AddComponent<VirtualKeyboardKanaDataContainer>();
			// Eight keys. Each key object gets a KeyboardCharKey and a Label child holding the
			// text.
			for (int i = 0; i < 8; i++)
				Child(Child(keyboard, "Key" + i), "Label").AddComponent<TextMeshProUGUI>().transform.parent.gameObject.AddComponent<KeyboardCharKey>();
			Add(keyboard, "OpenQuestionWithKeyboardValidationHandler");
			Add(keyboard, "OpenAnswerInputFieldFeedbackView", ("_keyboardInputData", typed));
			// Fills the kana keys from the saved words, together with the keyboard and its input
			// data.
			var keys = Add<VirtualKanaKeyboardKeysInitialiser>(Child(open, "Keys"), ("_saveWordData", Data.WordsSaved),
				("_limitedKanaKeyboard", keyboard.GetComponent<VirtualKeyboard>()), ("_keyboardInputData", typed), ("_virtualKeyboardData", kana));
			Add<OpenAnswerView>(open, ("_content", keyboard), ("_keyboardView", keys));

			var answer = Child(content, "Answer");
			Add<TestAnswerDisplayer>(answer, ("_questionAnimators", new BasicAnimator[0]), ("_answerContainer", Child(answer, "AnswerContent")),
				("_answerAnimations", new BasicAnimator[0]));
			// GetChild(0) is AnswerContent, so the answer text is hidden along with it.
			Child(answer.transform.GetChild(0).gameObject, "AnswerText").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<TestQuestionAnswerTextView>();

			var next = Child(content, "Next");
			next.AddComponent<NextQuestionButton>();
			Add<NextQuestionButtonDisplayer>(Child(content, "NextDisplayer"), ("_button", next.GetComponent<NextQuestionButton>()));
			var dontKnow = Child(content, "DontKnow");
			Add(dontKnow, "TestQuestionDontKnowButton");
			Add(Child(content, "DontKnowDisplayer"), "TestDontKnowButtonDisplayer", ("_content", dontKnow));
			Child(content, "Stop").AddComponent<StopTestButton>();
#pragma warning disable CS0618
			var sounds = GameData.Asset<TestSoundEffectData>(("_correctAnswer", RightSound), ("_wrongAnswer", WrongSound));
#pragma warning restore CS0618
			// Gives the Sounds object's handler the right and wrong clips; the tests read the
			// played clips from that object's AudioSource.
			Add<TestAnswerSoundEffectHandler>(Child(content, "Sounds"), ("_soundEffectData", sounds));
			return content;
		}

		private static GameObject StateWidget(GameObject content, string name, BattleState state)
		{
			// For example, StartContent gets a parent named StartWidget that carries the state
			// widget. The returned child is the content the widget shows in the given state.
			var widget = Child(content, name.Replace("Content", "Widget"));
			var shown = Child(widget, name);
			Add<BattleStateBasedWidgetWithContent>(widget, ("_content", shown), ("_statesVisible", new[] { state }));
			return shown;
		}

		/// <summary>
		/// Searches Root, then Focus, inactive objects included, and returns the first object with
		/// that name. It throws if there is none. Summary is not searched.
		/// </summary>
		public GameObject Find(string name) => new[] { Root, Focus }.Where(r => r != null).SelectMany(r => r.GetComponentsInChildren<Transform>(true))
			.First(t => t.name == name).gameObject;

		public void Click(string name) => Find(name).GetComponent<Button>().onClick.Invoke();

		/// <summary>
		/// Reads the first TMP text under the object, inactive ones included.
		/// </summary>
		public string Text(string name) => Find(name).GetComponentInChildren<TMP_Text>(true).text;

		/// <summary>
		/// False if the object or any parent is inactive.
		/// </summary>
		public bool Shown(string name) => Find(name).activeInHierarchy;

		public static GameObject Child(GameObject parent, string name)
		{
			// Created with a RectTransform and kept at its local position under the parent.
			var child = new GameObject(name, typeof(RectTransform));
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>
		/// Resolves T by its full name through the overload below and casts the result back.
		/// </summary>
		public static T Add<T>(GameObject go, params (string Field, object Value)[] fields) where T : Component
			=> (T)Add(go, typeof(T).FullName, fields);

		/// <summary>A game component by its type name (some are internal), its fields set.</summary>
		public static Component Add(GameObject go, string type, params (string Field, object Value)[] fields)
		{
			// Looks the type up in the game assembly that holds TestDataContainer, and throws if
			// it is not there.
			var component = go.AddComponent(typeof(TestDataContainer).Assembly.GetType(type, true));
			foreach (var (field, value) in fields)
				SerializedFields.Set(component, field, value);
			return component;
		}

		public void Dispose()
		{
			// Destroy takes effect at the end of the frame, hence the frame run before the data is
			// disposed.
			foreach (var go in new[] { Root, Summary, Focus })
				if (go != null)
					UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
			Data.Dispose();
		}
	}

	/// <summary>A language test of the given questions.</summary>
	internal sealed class Quiz : LanguageTest
	{
		/// <summary>
		/// Passes the questions and the number of retries to LanguageTest.
		/// </summary>
		public Quiz(int retries, params TestQuestion[] questions) : base(questions, retries) { }
	}
}
