/*
 * Builds small Unity scenes by hand on a WordsScene to check three features. The first is the
 * limited kana keyboard of a reading question, with its key sounds, its answer boxes and romaji
 * conversion. The second is the furigana option, from the dropdown through the per-word toggle to
 * the saved list and the formatter that strips readings. The third is a hanko stamp, from its
 * trigger to the saved key, the micro message, the stamp book and its tooltip. Each fact adds
 * components to inactive objects, sets their serialized fields by name, then activates them and
 * runs player-loop frames so setup and subscriptions happen before any assertion. Drill wraps
 * questions in a test with no retry.
 */
using System.Linq;
using InputSystemTools.VirtualKeyboards;
using Japanese.VirtualKeyboards;
using TMPro;
using Tests.MicroMessages;
using Tests.Tooltips;
using Tools;
using Tooltips;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class KanaFuriganaHankoTests
	{
		/// <summary>A test of the given questions, without retry.</summary>
		private sealed class Drill : LanguageTest
		{
			public Drill(params TestQuestion[] questions) : base(questions, 0) { }
		}

		[Fact]
		public void TheKanaKeyboardOffersTheAnswersKanaAndLookAlikesThenShowsEachCharacterInItsBox()
		{
			using var scene = new WordsScene().Start().Learnt();
			foreach (var romaji in new[] { "wa", "ta" })
				Resources.Register("Audio/Kana/" + romaji, AudioClip.Create(romaji, 4410, 1, 44100, false));
			// kanaLayout is both the switcher's starting mode and the mode the romaji converter
			// treats as kana; romajiLayout exists only to be switched to.
			var (kanaLayout, romajiLayout) = (ScriptableObject.CreateInstance<KeyboardMode>(), ScriptableObject.CreateInstance<KeyboardMode>());
			// The test screen: the word asked, the limited kana keyboard of eight keys, the answer's boxes, the typing field.
			var screen = scene.Object("TestScreen");
			var test = screen.AddComponent<TestDataContainer>();
			var asked = screen.AddComponent<DictionaryEntryDataContainer>();
			var keyboard = scene.Object("Keyboard", screen);
			var input = keyboard.AddComponent<VirtualKeyboardInputData>();
			var virtualKeyboard = keyboard.AddComponent<VirtualKeyboard>();
			var kanaData = keyboard.AddComponent<VirtualKeyboardKanaDataContainer>();
			var modes = Add<VirtualKeyboardModeSwitcher>(keyboard, ("_initMode", kanaLayout));
			var source = keyboard.AddComponent<AudioSource>();
			keyboard.AddComponent<VirtualKeyboardKanaSoundHandler>();
			keyboard.AddComponent<TestVirtualKeyboardDisabler>();
			Add<VirtualKanaKeyboardKeysInitialiser>(keyboard, ("_saveWordData", scene.Words), ("_limitedKanaKeyboard", virtualKeyboard),
				("_keyboardInputData", input), ("_virtualKeyboardData", kanaData));
			keyboard.AddComponent<DictionaryEntryBasedVirtualKeyboardInitializer>();
			// Eight keys, each with a text label child; the array keeps their index order, which
			// the label and interactable checks read.
			var keys = Enumerable.Range(0, 8).Select(i =>
			{
				var key = scene.Object("Key " + i, keyboard);
				scene.Object("Label", key).AddComponent<TextMeshProUGUI>();
				return key.AddComponent<KeyboardCharKey>();
			}).ToArray();
			// The box prefab is copied into Boxes by the limited-characters setter, one copy per
			// character of the answer.
			var box = Prefabs.Create("Box").AddComponent<ModelContainer>().gameObject;
			var boxes = scene.Object("Boxes", screen);
			var area = scene.Object("TextArea", screen);
			Add<VirtualKeyboardInputFieldLimitedCharactersSetter>(scene.Object("Answer", screen), ("_prefab", box), ("_container", boxes), ("_inputData", input),
				("_textAreaCanvasGroup", area.AddComponent<CanvasGroup>()), ("_textAreaText", area.AddComponent<TextMeshProUGUI>()), ("_missingChar", '_'));
			// The feedback view is found by name in the assembly of TestDataContainer and is given
			// the same input data the keys write to.
			SerializedFields.Set(screen.AddComponent(typeof(TestDataContainer).Assembly.GetType("OpenAnswerInputFieldFeedbackView")), "_keyboardInputData", input);
			var field = scene.Object("Field", screen).AddComponent<TMP_InputField>();
			field.gameObject.AddComponent<InputFieldRomajiToKanaConverter>();
			Add<VirtualKeyboardRomajiConverterAccordingToKeyboardMode>(field.gameObject, ("_kanaLayout", kanaLayout), ("_modeSwitcher", modes), ("_keyboardKanaData", kanaData));
			// The screen runs a frame before the test is set and started. The asked entry is set
			// afterwards, and two frames let the keyboard build from it.
			screen.SetActive(true);
			PlayerLoop.RunFrames(1);
			var watashi = scene.Data.Words.Get("K00101");
			test.SetTest(new Drill(new WordReadingOpenQuestion(watashi, scene.Data.Sentences.Get("1"), scene.Data.Dictionaries)));
			test.StartTest();
			asked.SetValue(watashi);
			PlayerLoop.RunFrames(2);
			(string, Color)[] Boxes() => boxes.GetComponentsInChildren<ModelContainer>().Select(b => b.GetValue<VirtualKeyboardInputFieldCharViewModel>())
				.Select(c => (c.Text, c.TextColor)).ToArray();

			// わたし: its kana and the two look-alikes the player knows (は of わ, だ of た), by kana order; the rest off.
			Assert.Equal("しただはわ\0\0\0", string.Concat(keys.Select(k => k.GetComponentInChildren<TMP_Text>().text)));
			Assert.Equal(new[] { true, true, true, true, true, false, false, false }, keys.Select(k => k.IsInteractable()));
			// One box a character of the answer, each key saying its kana.
			foreach (var kana in "わたは")
			{
				// Single throws if two keys carry the same kana, so each pressed kana sits on
				// exactly one key.
				keys.Single(k => k.Value == kana).GetComponent<Button>().onClick.Invoke();
				PlayerLoop.RunFrames(3);
			}
			Assert.Equal(new[] { "wa", "ta" }, source.OneShots.Select(c => c.name));
			Assert.Equal(new[] { "わ", "た", "は" }, Boxes().Select(b => b.Item1));

			// Answered: the keyboard is off, the boxes say which characters were right.
			test.AnswerCurrentQuestion(input.Value);
			PlayerLoop.RunFrames(1);
			Assert.All(keys, k => Assert.False(k.IsInteractable()));
			var (right, wrong) = (ColorConstants.Instance.CorrectColor, ColorConstants.Instance.WrongColor);
			Assert.Equal(new[] { ("わ", right), ("た", right), ("は", wrong) }, Boxes());

			// Typed on a computer: romaji turn to kana on the kana layout, stay on another.
			field.text = "kana";
			modes.Switch(romajiLayout);
			// The converted text is captured before the field is set again, so both results can be
			// checked together.
			var typed = field.text;
			field.text = "romaji";
			Assert.Equal(("かな", "romaji"), (typed, field.text));

			// An answer with a kana for each of the eight keys leaves no key for look-alikes: every key is one of its kana.
			keyboard.GetComponent<VirtualKanaKeyboardKeysInitialiser>().Init("わたしのなまえは");
			Assert.Equal("えしたなのはまわ", string.Concat(keys.Select(k => k.GetComponentInChildren<TMP_Text>().text)));
		}

		[Fact]
		public void FuriganaShowAlwaysNeverForWordsNotMasteredOrAsSetWordByWord()
		{
			using var scene = new WordsScene().Start();
			// 私 mastered, 行く not.
			scene.WriteLearningWords(Word("K00101", 40, (1, true), (3, true), (7, true), (15, true), (31, true)), Word("K00048", 3, (1, true)));
			scene.Reload(scene.Data.WordLessons[0], scene.Data.WordLessons[1]);
			var furigana = scene.Data.Furigana;
			var (watashi, iku) = (scene.Data.Words.Get("K00101"), scene.Data.Words.Get("K00048"));

			// The option's dropdown, and the page of 私: its example sentence (redrawn when the option
			// changes), its conjugations, and its own furigana toggle, shown in the custom mode only.
			var options = scene.Object("Options");
			var dropdown = options.AddComponent<TMP_Dropdown>();
			// Option indices follow this list, so the values 0 to 3 set below are Always, Never,
			// Not mastered and Custom.
			dropdown.options = new[] { "Always", "Never", "Not mastered", "Custom" }.Select(o => new TMP_Dropdown.OptionData(o)).ToList();
			Add<FuriganaOptionDropdown>(options, ("_saveData", furigana));
			var page = scene.Object("Word");
			page.AddComponent<DictionaryEntryDataContainer>().SetValue(watashi);
			var sentences = scene.Object("Sentences", page);
			var slot = scene.Object("Sentence", sentences);
			slot.AddComponent<ExempleSentenceDataContainer>();
			var sentence = slot.AddComponent<TextMeshProUGUI>();
			Add<ExempleSentenceTextView>(slot, ("_dictionaries", scene.Data.Dictionaries), ("_furiganaSaveData", furigana));
			var setter = Add<ExempleSentencesFromEntryDataSetter>(sentences, ("_dataList", new[] { slot.GetComponent<ExempleSentenceDataContainer>() }),
				("_rerollContent", scene.Object("Reroll", sentences)), ("_exempleSentences", scene.Data.Sentences));
			// RefreshAfterFuriganaStatusChanged is found by name through reflection, like the
			// feedback view and the formatter elsewhere, and shares the furigana save data.
			SerializedFields.Set(sentences.AddComponent(typeof(FuriganaSaveDataHolder).Assembly.GetType("RefreshAfterFuriganaStatusChanged")), "_furiganaSaveData", furigana);
			var conjugations = scene.Object("Conjugations", page).AddComponent<ConjugationTableDataSetter>();
			var displayer = scene.Object("FuriganaOption", page);
			var toggle = scene.Object("Toggle", displayer);
			// The toggle is given the sentence setter and the conjugation table so that hiding a
			// word's readings can redraw both.
			Add<SetFuriganaHideOptionForWordToggle>(toggle, ("_furiganaSaveData", furigana), ("_exempleSentence", setter), ("_conjugations", conjugations));
			Add<WordEntryFuriganaOptionDisplayer>(displayer, ("_furiganaSaveData", furigana), ("_content", toggle));
			options.SetActive(true);
			page.SetActive(true);
			PlayerLoop.RunFrames(2);
			bool Readings() => sentence.text.Contains("わたし");

			// Option 0 shows readings everywhere and keeps the per-word toggle hidden.
			Assert.Equal((0, true, false), (furigana.OptionProperty.Value, Readings(), toggle.activeSelf));
			dropdown.value = 1;
			// Never leaves only the link markup around each word, with no reading.
			Assert.Equal((false, "<link=w:K00101>私</link>", "<link=w:K00048>行きます</link>"), (Readings(), watashi.GetText(), iku.GetText()));
			dropdown.value = 2;
			// Not mastered drops the reading of 私, which has its five successes, while 行く keeps
			// the <space= markup that a plain link lacks.
			Assert.Equal((false, "<link=w:K00101>私</link>"), (Readings(), watashi.GetText()));
			Assert.Contains("<space=", iku.GetText());

			// Custom: each word shows its readings until its toggle hides them.
			dropdown.value = 3;
			// Toggling the page off and on lets the displayer and the sentence read the Custom
			// option again.
			page.SetActive(false);
			page.SetActive(true);
			Assert.Equal((true, true, false), (Readings(), toggle.activeSelf, toggle.GetComponent<Toggle>().isOn));
			toggle.GetComponent<Toggle>().isOn = true;
			Assert.Equal((false, "<link=w:K00101>私</link>"), (Readings(), watashi.GetText()));
			Assert.Contains("<space=", iku.GetText());
			// The save lists only the words whose readings are hidden.
			Assert.Equal(new[] { "K00101" }, furigana.ReadData(scene.Slot).K);
			// A word with no example sentence: its toggle saves and the table is redrawn (区 has no forms: it hides).
			var ku = scene.Data.Words.Get("K01051");
			page.GetComponent<DictionaryEntryDataContainer>().SetValue(ku);
			conjugations.gameObject.SetActive(true);
			// 区 has no example sentence, so this checks that the toggle still saves and still
			// refreshes the conjugation table.
			toggle.GetComponent<Toggle>().isOn = true;
			Assert.Equal((false, false), (furigana.ShouldHaveFurigana(ku), conjugations.gameObject.activeSelf));
			scene.Reload();
			// After a reload the dropdown shows Custom again and only 私 stays hidden, so both the
			// option and the per-word list were saved.
			Assert.Equal((3, false, true), (dropdown.value, furigana.ShouldHaveFurigana(watashi), furigana.ShouldHaveFurigana(iku)));

			// The formatter that strips the readings a text shows.
			var text = GameText.FromText(iku.Word.ToDisplayString(true) + "よ");
			SerializedFields.Set(text, "_formatters", new[] { (TextFormatter)ScriptableObject.CreateInstance(typeof(FuriganaSaveDataHolder).Assembly.GetType("RemoveFuriganasTextFormatter")) });
			Assert.Equal("行きますよ", text.ToString());
		}

		[Fact]
		public void AHankoUnlockedByItsTriggerIsSavedAnnouncedCountedShownAndDescribed()
		{
			using var scene = new WordsScene().Start();
			MicroMessageScene.NoMessageOnScreen();
			var stamp = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			// SerializedFields.Set returns its target, so the three calls chain to give one
			// HankoData its key, stamp and description.
			var hanko = SerializedFields.Set(SerializedFields.Set(SerializedFields.Set(ScriptableObject.CreateInstance<HankoData>(), "_key", "fuji"),
				"_image", stamp), "_description", GameText.FromText("Climbed Mount Fuji"));
			var message = MicroMessageScene.NewBlueprint("HankoUnlocked");
			var hud = scene.Object("Hud");
			Add<HankoUnlockFeedbackView>(hud, ("_microMessage", message), ("_savedData", scene.Hankos));
			// The summit's trigger, reached twice.
			var summit = scene.Object("Summit");
			Add<HankoUnlocker>(summit, ("_hanko", hanko), ("_savedData", scene.Hankos));
			// TriggerOnEnable fires each time the summit is activated, which the loop below does
			// twice.
			summit.AddComponent<TriggerOnEnable>();
			hud.SetActive(true);
			PlayerLoop.RunFrames(1);
			int announced = 0;
			// The subscription is made after the hud's first frame, so the count covers only the
			// summit's triggers.
			scene.Hankos.OnHankoUnlocked.Subscribe(_ => announced++);
			for (int i = 0; i < 2; i++)
			{
				summit.SetActive(false);
				summit.SetActive(true);
				PlayerLoop.RunFrames(2);
			}
			// The second trigger finds the hanko already unlocked and is not announced again, so
			// the count stays at 1.
			Assert.Equal((true, 1), (scene.Hankos.IsUnlocked(hanko), announced));
			Assert.Equal(new[] { "fuji" }, scene.Hankos.ReadData(scene.Slot).H);
			var shown = MicroMessageScene.Shown(message);
			Assert.Equal(("New hanko stamp!", stamp), (shown.Text, shown.Image));

			// The stamp book, read at the next start: the count, the stamp (not its padlock), its description.
			scene.Reload();
			var book = scene.Object("Book");
			var count = scene.Object("Count", book).AddComponent<TextMeshProUGUI>();
			Add<HankoUnlockedCountTextView>(count.gameObject, ("_savedData", scene.Hankos));
			var page = scene.Object("Fuji", book);
			var padlock = scene.Object("Padlock", page);
			var image = scene.Object("Stamp", page).AddComponent<Image>();
			Add<HankoUnlockedDisplayView>(page, ("_hanko", hanko), ("_hankoSavedData", scene.Hankos), ("_lockedObject", padlock), ("_hankoImage", image));
			Add<HankoTooltipOpenerButton>(page, ("_tooltip", new TooltipPrefab().Blueprint), ("_hanko", hanko));
			book.SetActive(true);
			PlayerLoop.RunFrames(1);
			// One stamp is unlocked: the count reads 1, the padlock is hidden and the image shows
			// the stamp.
			Assert.Equal(("1", false, true, stamp), (count.text, padlock.activeSelf, image.enabled, image.sprite));
			TooltipModel opened = null;
			// The using declaration ends the subscription when the fact ends.
			using var subscription = TooltipManager.Instance.TooltipOpenedObservable.Subscribe(model => opened = model);
			page.GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Climbed Mount Fuji", opened.Text);
			// Reloading and opening the book announce nothing more.
			Assert.Equal(1, announced);
		}
	}
}
