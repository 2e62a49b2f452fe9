/*
 * Checks the word calligraphy popup and the stroke data assets. NewPopup wires the objects so that
 * a shared CalligraphyCharactersReactiveVariable feeds a WordCalligraphyDataContainer. That
 * container writes the current character into a JapaneseCharacterDataContainer, while the next and
 * previous buttons and labels move through the word and name its neighbours. The tests set the
 * variable, run a frame and check the shown character, the labels and whether the navigation
 * content is active.
 */
using System.Linq;
using Japanese;
using JapaneseCalligraphy;
using JapaneseCalligraphy.View;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.JapaneseCalligraphy
{
	public class WordCalligraphyTests
	{
		/// <summary>
		/// The popup's parts that tests drive or check, gathered in one place.
		/// </summary>
		private sealed class Popup
		{
			public GameObject Root;
			public JapaneseCharacterDataContainer Visible;
			public WordCalligraphyDataContainer Word;
			public CalligraphyCharactersReactiveVariable Variable;
			public Button Next;
			public Button Previous;
			public TMP_Text NextText;
			public TMP_Text PreviousText;
			public GameObject NavigationContent;
		}

		/// <summary>The word calligraphy popup: the shared variable feeds the word, buttons and labels navigate it.</summary>
		private static Popup NewPopup()
		{
			var popup = new Popup { Root = new GameObject("WordCalligraphyPopup") };
			// The root stays inactive until the whole tree is wired; it is then activated and one
			// frame is run.
			popup.Root.SetActive(false);
			popup.Visible = popup.Root.AddComponent<JapaneseCharacterDataContainer>();
			popup.Word = popup.Root.AddComponent<WordCalligraphyDataContainer>();
			// The word container writes its current character into Visible, which the tests read.
			SerializedFields.Set(popup.Word, "_visibleCharacterData", popup.Visible);
			popup.Variable = ScriptableObject.CreateInstance<CalligraphyCharactersReactiveVariable>();
			var setter = popup.Root.AddComponent<WordCalligraphyDataSetterFromVariable>();
			// The setter copies the shared variable into the word container.
			SerializedFields.Set(setter, "_variable", popup.Variable);

			var navigation = new GameObject("Navigation");
			navigation.transform.SetParent(popup.Root.transform);
			popup.NavigationContent = new GameObject("Content");
			popup.NavigationContent.transform.SetParent(navigation.transform);
			// The displayer shows or hides the navigation content, which holds both buttons.
			var displayer = navigation.AddComponent<WordCalligraphyNavigationDisplayer>();
			SerializedFields.Set(displayer, "_content", popup.NavigationContent);
			(popup.Next, popup.NextText) = NewNavigation(popup.NavigationContent, true);
			(popup.Previous, popup.PreviousText) = NewNavigation(popup.NavigationContent, false);

			popup.Root.SetActive(true);
			PlayerLoop.RunFrames(1);
			return popup;
		}

		/// <summary>
		/// The button and its label each get a component with the same _isNext flag, so a label
		/// names the character that its button moves to.
		/// </summary>
		private static (Button, TMP_Text) NewNavigation(GameObject parent, bool isNext)
		{
			var go = new GameObject(isNext ? "Next" : "Previous");
			go.transform.SetParent(parent.transform);
			var button = go.AddComponent<Button>();
			SerializedFields.Set(go.AddComponent<WordCalligraphyNavigationButton>(), "_isNext", isNext);
			var labelGo = new GameObject("Label");
			labelGo.transform.SetParent(go.transform);
			var label = labelGo.AddComponent<TextMeshProUGUI>();
			SerializedFields.Set(labelGo.AddComponent<WordCalligraphyNavigationText>(), "_isNext", isNext);
			return (button, label);
		}

		[Fact]
		public void WordFromTheSharedVariableIsBrowsedCharacterByCharacter()
		{
			var popup = NewPopup();
			// Trace: 日本ご holds 日 and 本 as kanji and ご as kana. The popup starts at 日, so the next
			// label shows 本 and the previous label wraps to ご.
			popup.Variable.SetValue(CalligraphyCharactersWithIndex.FromWord("日本ご"));
			PlayerLoop.RunFrames(1);
			Assert.Equal(new Kanji('日'), popup.Visible.Value);
			Assert.True(popup.NavigationContent.activeSelf);
			Assert.Equal("本", popup.NextText.text);
			Assert.Equal("ご", popup.PreviousText.text);

			// Next moves to 本; its neighbours are ご ahead and 日 behind.
			popup.Next.onClick.Invoke();
			PlayerLoop.RunFrames(1);
			Assert.Equal(new Kanji('本'), popup.Visible.Value);
			Assert.Equal("ご", popup.NextText.text);
			Assert.Equal("日", popup.PreviousText.text);

			// Both ends wrap around.
			popup.Next.onClick.Invoke();
			// Two more clicks pass ご and wrap to 日; the visible value changes on the click, before
			// any frame runs.
			popup.Next.onClick.Invoke();
			Assert.Equal(new Kanji('日'), popup.Visible.Value);
			// Previous from 日 wraps to the last character, ご, which is a Kana.
			popup.Previous.onClick.Invoke();
			Assert.IsType<Kana>(popup.Visible.Value);
			Assert.Equal("ご", (string)popup.Visible.Value);

			Object.Destroy(popup.Root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void KanaListStartsAtItsIndexAndASingleKanjiHidesNavigation()
		{
			var popup = NewPopup();
			// The kana list starts at index 2, う, so the next label wraps to あ.
			popup.Variable.SetValue(CalligraphyCharactersWithIndex.FromKana(new[] { "あ", "い", "う" }.Select(k => new Kana(k)).ToList(), 2));
			PlayerLoop.RunFrames(1);
			Assert.Equal(new Kana("う"), popup.Visible.Value);
			Assert.Equal("あ", popup.NextText.text);

			// A single character hides the navigation content and leaves the next label empty.
			popup.Variable.SetValue(CalligraphyCharactersWithIndex.FromKanji('水'));
			PlayerLoop.RunFrames(1);
			Assert.Equal(new Kanji('水'), popup.Visible.Value);
			Assert.False(popup.NavigationContent.activeSelf);
			Assert.Equal("", popup.NextText.text);

			// No word: nothing is shown.
			popup.Variable.SetValue(null);
			PlayerLoop.RunFrames(1);
			Assert.Null(popup.Visible.Value);
			// With a null variable nothing is visible and the word holds no characters.
			Assert.Empty(popup.Word.JapaneseCharacters);

			Object.Destroy(popup.Root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void StrokeDataIsFoundByCharacterAndKanaDataAllowsBothScripts()
		{
			// Kana data finds strokes by their character and returns null when a character has
			// none. Size counts the entries.
			var data = ScriptableObject.CreateInstance<GraphicsKanaData>();
			var ka = new CharacterStrokes { character = "か", strokes = new string[0], cp = new StrokeControlPoints[0] };
			data.SetData(new[] { ka });
			Assert.Same(ka, data.Get("か"));
			Assert.Null(data.Get("き"));
			Assert.Equal(1, data.Size);
			// The allowed characters include both か and its katakana form カ.
			Assert.Contains("か", data.GetAllowedCharacters());
			Assert.Contains("カ", data.GetAllowedCharacters());
			// The plain character data returns null allowed characters.
			Assert.Null(ScriptableObject.CreateInstance<GraphicsCharacterData>().GetAllowedCharacters());
		}
	}
}
