using System.Linq;
using InputSystemTools.Views;
using Tools.Enums;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using static Tests.CYRENO.Dictionary.DictionaryScene;

namespace Tests.CYRENO.Dictionary
{
	public class WordBookTests
	{
		[Fact]
		public void EntryViewsShowTheWordOfTheTableAndPlayItsAudio()
		{
			using var data = new GameData().Start();
			var panel = Node("Entry");
			panel.SetActive(false);
			var entry = panel.AddComponent<DictionaryEntryDataContainer>();
			var source = panel.AddComponent<AudioSource>();
			var word = Add<DictionaryEntryWordTextView>(panel, "Word", ("_withFurigana", true));
			var reading = Add<DictionaryEntryReadingTextView>(panel, "Reading");
			var meaning = Add<DictionaryEntryMeaningTextView>(panel, "Meaning");
			var audio = Add<DictionaryEntryWordAudioButton>(panel, "Audio");
			var (moreInfo, current) = (Screen(Node("WordPopup")), ScriptableObject.CreateInstance<DictionaryEntryVariable>());
			var more = Add<OpenWordMoreInfoPopupButton>(panel, "MoreInfo", ("_wordPopupScreen", moreInfo), ("_currentWord", current));
			// The calligraphy popup (014) shows the characters of the word one by one.
			var popup = Node("CalligraphyPopup");
			popup.SetActive(false);
			var (calligraphy, variable) = (Screen(popup), ScriptableObject.CreateInstance<global::JapaneseCalligraphy.CalligraphyCharactersReactiveVariable>());
			var visible = popup.AddComponent<global::Japanese.JapaneseCharacterDataContainer>();
			SerializedFields.Set(popup.AddComponent<global::JapaneseCalligraphy.WordCalligraphyDataContainer>(), "_visibleCharacterData", visible);
			SerializedFields.Set(popup.AddComponent<global::JapaneseCalligraphy.WordCalligraphyDataSetterFromVariable>(), "_variable", variable);
			popup.SetActive(true);
			var draw = Add<OpenWordCalligraphyPopupButton>(panel, "Draw", ("_wordCalligraphyPopup", calligraphy), ("_characterVariable", variable));
			panel.SetActive(true);
			PlayerLoop.RunFrames(1);

			entry.SetValue(data.Words.Get("K00101"));
			Assert.Matches("^私<.*わたし", Text(word));
			Assert.Equal("わたし", Text(reading));
			Assert.Equal("I", Text(meaning));
			var clip = AudioClip.Create("watashi", 4410, 1, 44100, false);
			Addressables.Register("Audio/Words/K00101", clip);
			Click(audio);
			PlayerLoop.RunFrames(2);
			Assert.Equal(clip, source.clip);

			Click(more);
			Click(draw);
			PlayerLoop.RunFrames(1);
			Assert.Equal((true, "K00101"), (moreInfo.IsInStack.Value, current.Value.Key));
			Assert.Equal((true, new global::Japanese.Kanji('私')), (calligraphy.IsInStack.Value, visible.Value));

			// A verb shows its polite form until the dictionary form is open, and plays that form's audio.
			entry.SetValue(data.Words.Get("K00048"));
			Assert.Matches("^行<.*い.*きます$", Text(word));
			Assert.Equal("いきます", Text(reading));
			Assert.Equal("to go", Text(meaning));
			Assert.Equal("Audio/Verbs/K00048bv", data.Words.Get("K00048").AudioFileAddress);
			Assert.False(reading.gameObject.activeSelf == false);
			entry.SetValue(data.Words.Get("K00004"));
			Assert.False(reading.gameObject.activeSelf);
			Assert.Contains("wa", Text(meaning));
			Object.DestroyImmediate(panel);
		}
	
		private static string[] Keys(DictionaryEntry[] entries) => entries.Select(e => e.Key).ToArray();

		[Fact]
		public void SearchSortAndTagFiltersNarrowTheWordListAndTheSortIsKept()
		{
			using var data = new GameData().Start();
			foreach (var key in new[] { "K00101", "K00004", "K00048", "K00200", "K00076" })
				data.WordsSaved.UnlockWord(key, false);
			var book = Node("WordBook");
			book.SetActive(false);
			var screen = Screen(book);
			var filter = book.AddComponent<DictionaryEntryFilterDataContainer>();
			SerializedFields.Set(filter, "_wordsDueDate", data.LearningWords);
			var list = book.AddComponent<WordListDataContainer>();
			SerializedFields.Set(list, "_wordsDueDate", data.LearningWords);
			SerializedFields.Set(book.AddComponent<DictionaryEntryExistingsFilterDataContainer>(), "_learntWords", data.LearningWords);
			Add<DictionaryWordListDataSetter>(book, "Setter", ("_savedWords", data.WordsSaved));
			var sort = Add<DictionaryEntrySortFilterToggle>(book, "Alphabetical", ("_sorting", (object)DictionaryEntryFilter.Sorting.Alphabetical),
				("_sortingOrder", SortingOrder.Asc));
			var tagPrefab = Prefabs.Create("Tag");
			tagPrefab.AddComponent<UnityEngine.UI.Toggle>();
			var tagData = tagPrefab.AddComponent<WordTagDataContainer>();
			tagPrefab.AddComponent<DictionaryEntryTagFilterToggle>();
			var tags = Node("Tags", book);
			Add<DictionaryFilterTagToggleInstancier>(book, "TagToggles", ("_prefab", tagData), ("_container", tags));
			book.SetActive(true);
			screen.Open();
			PlayerLoop.RunFrames(2);

			// Discovered, newest first by default; the first word is selected.
			Assert.Equal(new[] { "K00076", "K00200", "K00048", "K00004", "K00101" }, Keys(list.WordList.Value));
			Assert.Equal("K00076", list.SelectedWord.Value.Key);
			// Romaji of a conjugated form, any case; the best match first.
			filter.Search("IKU");
			Assert.Equal(new[] { "K00048" }, Keys(list.WordList.Value));
			filter.Search("i");
			Assert.Equal("K00101", list.WordList.Value[0].Key);
			filter.Search("");
			Assert.False(filter.HasAnyFilterActive.Value);

			PointerClick(sort);
			PlayerLoop.RunFrames(2);
			Assert.Equal("K00048", list.WordList.Value[0].Key);
			data.Localization.Folder.Restart();
			var next = new DictionaryEntryFilter(data.LearningWords);
			Assert.Equal((DictionaryEntryFilter.Sorting.Alphabetical, SortingOrder.Asc), (next.SortingType, next.SortingOrder));

			// One toggle a tag of the listed words (Food, Geography); Food keeps the coffee.
			var toggles = tags.GetComponentsInChildren<WordTagDataContainer>();
			Assert.Equal(new[] { "Food", "Geography" }, toggles.Select(t => t.Value.Key).ToArray());
			PointerClick(toggles[0]);
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { "K00200" }, Keys(list.WordList.Value));
			Assert.True(filter.HasAnyFilterActive.Value);
			Object.DestroyImmediate(book);
		}
	
		[Fact]
		public void TheShownEntryIsAddedToTheCustomListOnceAndRemoved()
		{
			using var data = new GameData().Start();
			var root = Node("CustomList");
			root.SetActive(false);
			var custom = root.AddComponent<DictionaryEntryListDataContainer>();
			var empty = Node("Empty", root);
			var list = List(root, row =>
			{
				row.AddComponent<DictionaryEntryDataContainer>();
				Add<DictionaryEntryWordTextView>(row, "Word");
			}, typeof(DictionaryEntryDynamicListView));
			SerializedFields.Set(list.GetComponent<DictionaryEntryDynamicListView>(), "_emptyListFeedbackContent", new global::Tools.Optional<GameObject>(empty));
			var shown = Node("Shown", root, typeof(DictionaryEntryDataContainer));
			var add = Add<AddCurrentEntryToListButton>(shown, "Add");
			var remove = Add<AddCurrentEntryToListButton>(shown, "Remove", ("_remove", true));
			var selected = Node("Selected", shown);
			var switcher = shown.AddComponent(GameType("DictionaryEntryListAddRemoveButtonSwitcher"));
			SerializedFields.Set(switcher, "_addButton", add);
			SerializedFields.Set(switcher, "_removeButton", remove);
			SerializedFields.Set(switcher, "_selectedObjectContent", selected);
			root.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.True(empty.activeSelf);

			shown.GetComponent<DictionaryEntryDataContainer>().SetValue(data.Words.Get("K00101"));
			Click(add);
			Click(add);
			PlayerLoop.RunFrames(2);
			Assert.Equal("私", Text(Rows(list).Single().GetComponentInChildren<DictionaryEntryWordTextView>()));
			Assert.False(empty.activeSelf);
			Assert.Equal((false, true, true), (add.gameObject.activeSelf, remove.gameObject.activeSelf, selected.activeSelf));

			Click(remove);
			PlayerLoop.RunFrames(2);
			Assert.Empty(custom.List);
			Assert.True(empty.activeSelf);
			Assert.Equal((true, false, false), (add.gameObject.activeSelf, remove.gameObject.activeSelf, selected.activeSelf));
			Object.DestroyImmediate(root);
		}

		[Fact]
		public void ALinkInATextOpensTheTooltipOfItsEntry()
		{
			using var data = new GameData().Start();
			var prefab = new Tests.Tooltips.TooltipPrefab("WordTooltip");
			var text = Add<TMPro.TextMeshProUGUI>(null, "Sentence");
			text.gameObject.SetActive(false);
			text.gameObject.AddComponent<TMPLinkSelector>();
			var opener = text.gameObject.AddComponent<WordTooltipOpener>();
			foreach (var (field, value) in new (string, object)[] { ("_tooltip", prefab.Blueprint), ("_wordSavedData", data.WordsSaved),
				("_conjugationSavedData", data.ConjugationSaved), ("_dictionaries", data.Dictionaries), ("_furiganaSaveData", data.Furigana) })
				SerializedFields.Set(opener, field, value);
			text.text = data.JapaneseTexts.GetText("Coffee").GetText();
			text.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			var tooltip = new System.Func<GameObject>(() => Tests.Tooltips.TooltipPrefab.Find(global::Tooltips.TooltipManager.Instance.gameObject, "WordTooltip(Clone)"));

			// The coffee is known: its meaning; the adjective's word is not: "I don't know this word".
			data.WordsSaved.UnlockWord("K00200", false);
			ClickLink(text, "w:K00200");
			Assert.Equal("coffee", Tests.Tooltips.TooltipPrefab.Text(tooltip(), "Text"));
			Assert.Contains("コーヒー", Tests.Tooltips.TooltipPrefab.Text(tooltip(), "Title"));
			ClickLink(text, "a:K00111z");
			Assert.Equal("You don't know this word yet.", Tests.Tooltips.TooltipPrefab.Text(tooltip(), "Text"));

			// A lesson text links the entry by its key alone.
			var lesson = Add<TMPro.TextMeshProUGUI>(null, "Lesson", ("m_text", "<link=K00048>行く</link>"));
			lesson.gameObject.AddComponent<TMPLinkSelector>();
			var entryOpener = lesson.gameObject.AddComponent<DictionaryEntryInTextTooltipOpener>();
			SerializedFields.Set(entryOpener, "_tooltip", prefab.Blueprint);
			SerializedFields.Set(entryOpener, "_dictionary", data.Words);
			SerializedFields.Set(entryOpener, "_furiganaSaveData", data.Furigana);
			PlayerLoop.RunFrames(1);
			ClickLink(lesson, "K00048");
			Assert.Equal("to go", Tests.Tooltips.TooltipPrefab.Text(tooltip(), "Text"));
			Object.DestroyImmediate(text.gameObject);
			Object.DestroyImmediate(lesson.gameObject);
		}

		/// <summary>
		/// A click on the first letter of the link with that id.
		/// </summary>
		internal static void ClickLink(TMPro.TMP_Text text, string id)
		{
			text.ForceMeshUpdate();
			var link = text.textInfo.linkInfo.First(l => l.GetLinkID() == id);
			var character = text.textInfo.characterInfo[link.linkTextfirstCharacterIndex];
			var point = text.transform.TransformPoint((character.bottomLeft + character.topRight) / 2f);
			text.GetComponent<TMPLinkSelector>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = point });
			PlayerLoop.RunFrames(4);
		}
	}
}
