using System.Linq;
using InputSystemTools.VirtualKeyboards;
using Japanese.VirtualKeyboards;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class KanaKeyboardTests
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
			var keys = Enumerable.Range(0, 8).Select(i =>
			{
				var key = scene.Object("Key " + i, keyboard);
				scene.Object("Label", key).AddComponent<TextMeshProUGUI>();
				return key.AddComponent<KeyboardCharKey>();
			}).ToArray();
			var box = Prefabs.Create("Box");
			box.AddComponent<ModelContainer>();
			var boxes = scene.Object("Boxes", screen);
			var area = scene.Object("TextArea", screen);
			Add<VirtualKeyboardInputFieldLimitedCharactersSetter>(scene.Object("Answer", screen), ("_prefab", box), ("_container", boxes), ("_inputData", input),
				("_textAreaCanvasGroup", area.AddComponent<CanvasGroup>()), ("_textAreaText", area.AddComponent<TextMeshProUGUI>()), ("_missingChar", '_'));
			SerializedFields.Set(screen.AddComponent(typeof(TestDataContainer).Assembly.GetType("OpenAnswerInputFieldFeedbackView")), "_keyboardInputData", input);
			var field = scene.Object("Field", screen).AddComponent<TMP_InputField>();
			field.gameObject.AddComponent<InputFieldRomajiToKanaConverter>();
			Add<VirtualKeyboardRomajiConverterAccordingToKeyboardMode>(field.gameObject, ("_kanaLayout", kanaLayout), ("_modeSwitcher", modes), ("_keyboardKanaData", kanaData));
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
			Assert.Equal(new[] { "し", "た", "だ", "は", "わ", "\0", "\0", "\0" }, keys.Select(k => Label(k)));
			Assert.Equal(new[] { true, true, true, true, true, false, false, false }, keys.Select(k => k.IsInteractable()));
			// One box a character of the answer, each key saying its kana.
			foreach (var kana in "わたは")
			{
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
			Assert.Equal("かな", field.text);
			modes.Switch(romajiLayout);
			field.text = "romaji";
			Assert.Equal("romaji", field.text);
		}

		private static string Label(KeyboardCharKey key) => key.GetComponentInChildren<TMP_Text>(true).text;
	}
}
