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

namespace Tests.CYRENO.System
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
			var rival = SaveScene.NewSaveData<CharacterNameSavedDataHolder>("rival", 0, new SerializableCharacterNameSavedData { N = "Kenji" });
			save.List.SetValue(new BasicSaveData[] { save.Name, rival });
			save.Start();
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(screen, "_stack", ScriptableObject.CreateInstance<UIScreenStack>());
			var root = save.NewObject("NameScreen", false);
			var content = DialogueScene.Child(root, "Content");
			content.SetActive(false);
			var displayer = root.AddComponent<UIScreenDisplayer>();
			SerializedFields.Set(displayer, "_screen", screen);
			SerializedFields.Set(displayer, "_content", content);
			SerializedFields.Set(displayer, "_animators", new global::UITools.Animation.BasicReversedAnimator[0]);
			var fieldGo = DialogueScene.Child(content, "Field");
			var field = fieldGo.AddComponent<TMP_InputField>();
			var initializer = fieldGo.AddComponent<CharacterNameEditionInputInitializer>();
			SerializedFields.Set(initializer, "_characterName", save.Name);
			SerializedFields.Set(initializer, "_defaultName", new Optional<GameText>(GameText.FromText("Yuki")));
			var validate = DialogueScene.Child(content, "Validate").AddComponent<CharacterNameValidationButton>();
			var minLength = ScriptableObject.CreateInstance<IntDataHolder>();
			minLength.SetValue(3);
			SerializedFields.Set(validate, "_savedData", save.Name);
			SerializedFields.Set(validate, "_inputField", field);
			SerializedFields.Set(validate, "_minCharacterNameLength", minLength);
			SerializedFields.Set(content.AddComponent<CloseScreenAfterNameEdition>(), "_saveData", save.Name);
			var button = validate.GetComponent<Button>();

			root.SetActive(true);
			screen.Open();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Yuki", field.text);
			Assert.True(button.interactable);
			foreach (var tooShort in new[] { "Al", "  Al  ", "" })
			{
				field.text = tooShort;
				Assert.False(button.interactable);
			}
			field.text = " Alice ";
			Assert.True(button.interactable);
			button.onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Alice", save.Name.CharacterName);
			Assert.False(screen.IsInStack.Value);

			screen.Open();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Alice", field.text);

			var formatter = ScriptableObject.CreateInstance<CYRENOTextFormatter>();
			SerializedFields.Set(formatter, "_playerName", save.Name);
			SerializedFields.Set(formatter, "_rivalName", rival);
			SerializedFields.Set(formatter, "_wordsSavedData", ScriptableObject.CreateInstance<WordsSavedDataHolder>());
			var text = GameText.FromText("#PLAYER meets #RIVAL, who knows #KANJI kanji. #PLAYER waves.");
			SerializedFields.Set(text, "_formatters", new TextFormatter[] { formatter });
			Assert.Equal("Alice meets Kenji, who knows 0 kanji. Alice waves.", text.ToString());
		}

		[Fact]
		public void AnAudioTagBecomesALinkWhoseClickPlaysTheKanaOrTheVoicedText()
		{
			InputScene.Reset();
			var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
			var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
			KanaAudioUtils.ClearCache();
			var kanaA = AudioClip.Create("a", 10, 1, 44100, false);
			Resources.Register("Audio/Kana/a", kanaA);
			var voices = ScriptableObject.CreateInstance<VoicedDictionary>();

			var go = VirtualKeyboardScene.Child(canvas, "Text");
			((RectTransform)go.transform).sizeDelta = new Vector2(400f, 100f);
			var audio = go.AddComponent<AudioSource>();
			var tmp = go.AddComponent<TextMeshProUGUI>();
			tmp.fontSize = 20;
			go.AddComponent<TMPLinkSelector>();
			SerializedFields.Set(go.AddComponent<AudioInTextPlayer>(), "_japaneseTexts", voices);
			var formatter = ScriptableObject.CreateInstance<AudioInTextFormatter>();
			tmp.text = formatter.ProcessString("<audio=kana:a>a</audio> <audio=japaneseText:neko>neko</audio>!");
			Assert.Equal("<link=audio:kana:a>a <sprite name=\"Speaker\" color=#000000></link> <link=audio:japaneseText:neko>neko <sprite name=\"Speaker\" color=#000000></link>!", tmp.text);
			PlayerLoop.RunFrames(1);

			// Characters are 10 pixels wide from x = -200: "a", " ", the speaker, " ", "neko".
			PointerInput.ClickAt(new Vector2(-195f, 40f));
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { kanaA }, audio.OneShots);
			PointerInput.ClickAt(new Vector2(-145f, 40f));
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { audio }, voices.Texts["neko"].PlayedOn);

			Object.Destroy(canvas);
			Object.Destroy(eventSystem.gameObject);
			InputScene.Clear();
		}

		[Fact]
		public void ArrowsGoBeforeATextButAfterItToTheRightAndFeedbackColoursFollowTheColourBlindOption()
		{
			DirectionalGameText Sign(DirectionalGameText.Direction direction)
			{
				var text = new DirectionalGameText();
				SerializedFields.Set(text, "_key", "Shrine");
				SerializedFields.Set(text, "_direction", direction);
				return text;
			}
			Assert.Equal("Shrine", Sign(DirectionalGameText.Direction.None).ToString());
			Assert.Equal("Shrine <sprite name=\"ArrowRight\" color=#FFFFFF>", Sign(DirectionalGameText.Direction.Right).ToString());
			Assert.Equal("<sprite name=\"ArrowUp\" color=#FFFFFF> Shrine", Sign(DirectionalGameText.Direction.Top).ToString());
			Assert.Equal("<sprite name=\"ArrowDown\" color=#FFFFFF> Shrine", Sign(DirectionalGameText.Direction.Down).ToString());

			var colors = ColorConstants.Instance;
			Assert.Equal(DB16ColorPalette.FadedRed, colors.WrongColor);
			Assert.Equal(DB16ColorPalette.Leaf, colors.CorrectColor);
			AccessibilityOptions.Instance.ColorBlind.Value = true;
			try
			{
				Assert.Equal(DB16ColorPalette.Bronze, colors.WrongColor);
				Assert.Equal(DB16ColorPalette.CadetBlue, colors.CorrectColor);
			}
			finally
			{
				AccessibilityOptions.Instance.ColorBlind.Value = false;
			}
		}
	}
}
