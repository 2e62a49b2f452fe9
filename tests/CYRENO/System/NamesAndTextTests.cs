/*
 * Drives the name-edition screen, the game's text formatter and the audio-link formatter through
 * real components, stepping the scene frame by frame with PlayerLoop.RunFrames and checking what
 * they show, save and play. The first test wires a screen displayer, an input-field initializer, a
 * validation button and a closer to one saved-name holder, so opening, typing, validating and
 * reopening all read or write that holder. The second test fills placeholders from name holders
 * and unlocked words, then turns audio tags into TMP links and clicks them through a live
 * EventSystem and raycaster.
 */
using InputSystemTools.Views;
using Japanese;
using SaveSystem;
using Tests.Dialogue;
using Tests.InputSystemTools;
using Tests.SaveSystem;
using TMPro;
using Tools;
using UIFlow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Systems.SystemScene;

namespace Tests.CYRENO.Systems
{
	/// <summary>
	/// The player's name edition screen, the game's text formatters and the voiced links in texts.
	/// </summary>
	public class NamesAndTextTests
	{
		[Fact]
		public void TheNameScreenOffersTheDefaultNameNeedsThreeLettersSavesTheTrimmedNameAndCloses()
		{
			using var save = new SaveScene();
			save.Start();
			var screen = NewScreen(ScriptableObject.CreateInstance<UIScreenStack>());
			// The root starts inactive and its content hidden, so every serialized field is set
			// before any Awake or OnEnable runs.
			var root = save.NewObject("NameScreen", false);
			var content = DialogueScene.Child(root, "Content");
			content.SetActive(false);
			var displayer = root.AddComponent<UIScreenDisplayer>();
			Set(displayer, ("_screen", screen), ("_content", content), ("_animators", new global::UITools.Animation.BasicReversedAnimator[0]));
			var fieldGo = DialogueScene.Child(content, "Field");
			var field = fieldGo.AddComponent<TMP_InputField>();
			var initializer = fieldGo.AddComponent<CharacterNameEditionInputInitializer>();
			// The initializer puts the saved name in the field and falls back to the default name
			// while none is saved, which is why the first open shows the default.
			Set(initializer, ("_characterName", save.Name), ("_defaultName", new Optional<GameText>(GameText.FromText("Yuki"))));
			var validate = DialogueScene.Child(content, "Validate").AddComponent<CharacterNameValidationButton>();
			var minLength = ScriptableObject.CreateInstance<IntDataHolder>();
			minLength.SetValue(3);
			// The button's interactable state follows the field text; with a minimum of 3, the
			// cases below show that length is counted after trimming.
			Set(validate, ("_savedData", save.Name), ("_inputField", field), ("_minCharacterNameLength", minLength));
			SerializedFields.Set(content.AddComponent<CloseScreenAfterNameEdition>(), "_saveData", save.Name);
			var button = validate.GetComponent<Button>();

			root.SetActive(true);
			screen.Open();
			// Two frames let the screen open and the initializer fill the field before it is read.
			PlayerLoop.RunFrames(2);
			Assert.Equal("Yuki", field.text);
			Assert.True(button.interactable);
			// "  Al  " trims to two letters, so padding cannot reach the minimum, and empty text
			// is refused as well.
			foreach (var tooShort in new[] { "Al", "  Al  ", "" })
			{
				field.text = tooShort;
				Assert.False(button.interactable);
			}
			field.text = " Alice ";
			Assert.True(button.interactable);
			// Invoking onClick writes the trimmed text to the holder, and the closer watching that
			// same holder takes the screen off its stack.
			button.onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Alice", save.Name.CharacterName);
			Assert.False(screen.IsInStack.Value);

			// Reopening shows the name now saved instead of the default.
			screen.Open();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Alice", field.text);
		}

		[Fact]
		public void NamesAndTheKanjiCountFillTheirPlaceholdersAndAnAudioTagBecomesALinkThatPlaysItsSound()
		{
			// Start loads the data tables, and three words are unlocked so the kanji placeholder
			// has a known count to show.
			using var data = new GameData().Start();
			foreach (var key in new[] { "K00101", "K00300", "K00004" })
				data.WordsSaved.UnlockWord(key, false);
			CharacterNameSavedDataHolder Name(string name)
			{
				var holder = ScriptableObject.CreateInstance<CharacterNameSavedDataHolder>();
				holder.Load(new SerializableCharacterNameSavedData { N = name });
				return holder;
			}
			var names = ScriptableObject.CreateInstance<CYRENOTextFormatter>();
			Set(names, ("_playerName", Name("Alice")), ("_rivalName", Name("Kenji")), ("_wordsSavedData", data.WordsSaved));
			var line = GameText.FromText("#PLAYER meets #RIVAL, who knows #KANJI kanji. #PLAYER waves.");
			// The formatter list is set on the GameText itself so ToString applies it, and every
			// occurrence of a placeholder is replaced, as the repeated player tag shows.
			SerializedFields.Set(line, "_formatters", new TextFormatter[] { names });
			Assert.Equal("Alice meets Kenji, who knows 3 kanji. Alice waves.", line.ToString());

			InputScene.Reset();
			// A fresh EventSystem and a canvas with a GraphicRaycaster are needed for the pointer
			// clicks below to reach the text.
			var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
			var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
			// Clearing the kana audio cache makes the lookup find the clip registered just below.
			KanaAudioUtils.ClearCache();
			var kanaA = AudioClip.Create("a", 10, 1, 44100, false);
			Resources.Register("Audio/Kana/a", kanaA);
			var watashi = AudioClip.Create("watashi", 10, 1, 44100, false);
			// The word clip is registered under the dictionary entry's own audio address, so the
			// w: tag resolves through the dictionary.
			global::UnityEngine.AddressableAssets.Addressables.Register(data.Words.Get("K00101").AudioFileAddress, watashi);
			var voices = ScriptableObject.CreateInstance<VoicedDictionary>();

			var go = VirtualKeyboardScene.Child(canvas, "Text");
			((RectTransform)go.transform).sizeDelta = new Vector2(400f, 100f);
			var audio = go.AddComponent<AudioSource>();
			var tmp = go.AddComponent<TextMeshProUGUI>();
			tmp.fontSize = 20;
			go.AddComponent<TMPLinkSelector>();
			var player = go.AddComponent<AudioInTextPlayer>();
			Set(player, ("_japaneseTexts", voices), ("_dictionary", data.Words));
			var formatter = ScriptableObject.CreateInstance<AudioInTextFormatter>();
			// The three tag kinds find their sound in different places: kana in Resources,
			// japaneseText in the voiced dictionary, and w through the word dictionary and
			// Addressables.
			tmp.text = formatter.ProcessString("<audio=kana:a>a</audio> <audio=japaneseText:neko>neko</audio> <audio=w:K00101>I</audio>");
			Assert.StartsWith("<link=audio:kana:a>a <sprite name=\"Speaker\" color=#000000></link> <link=audio:japaneseText:neko>neko", tmp.text);
			// One frame lets TMP lay out the text so link positions exist for hit testing.
			PlayerLoop.RunFrames(1);

			// Characters are 10 pixels wide from x = -200: "a", " ", the speaker, " ", "neko", " ",
			// the speaker, " ", "I".
			foreach (var x in new[] { -195f, -145f, -85f })
			{
				// Each click lands inside one link: -195 is 5 pixels in, on "a"; -145 is 55 pixels
				// in, within "neko" (40 to 80); -85 is 115 pixels in, on "I" (110 to 120).
				PointerInput.ClickAt(new Vector2(x, 40f));
				PlayerLoop.RunFrames(2);
			}
			// Kana and word clips play as one-shots on the text's AudioSource in click order,
			// while the japaneseText link is played by the voiced text on that same source.
			Assert.Equal(new[] { kanaA, watashi }, audio.OneShots);
			Assert.Equal(new[] { audio }, voices.Texts["neko"].PlayedOn);

			Object.Destroy(canvas);
			Object.Destroy(eventSystem.gameObject);
			InputScene.Clear();
		}
	}
}
