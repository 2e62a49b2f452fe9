/*
 * Tests the dictionary's word book UI against the game data that GameData loads from the shipped
 * tables. It covers an entry panel's text views, audio button and popup buttons; the word list's
 * search, sort and tag filters; the add and remove switch of a custom list; and word links inside
 * texts that open tooltips. Each test builds its objects inactive, fills their serialized fields
 * with the DictionaryScene helpers, activates them, and runs player-loop frames so the components
 * start and react before the assertions. Each test destroys the objects it made, and disposing
 * GameData resets the dictionaries' singleton and the language.
 */
using System.Linq;
using Japanese;
using JapaneseCalligraphy;
using Tests.Tooltips;
using Tools;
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
		public void EntryViewsShowTheWordOfTheTableTheirButtonsPlayItsAudioAndOpenItsPopups()
		{
			// With `using var`, Dispose runs at the end of the method even when an assertion
			// throws, so a failing test does not leave its dictionaries or language behind for the
			// next one.
			using var data = new GameData().Start();
			var panel = Node("Entry", null, typeof(DictionaryEntryDataContainer), typeof(AudioSource));
			// The panel stays inactive while components are added so their serialized fields are
			// set before they wake; the activation further down then starts them with every field
			// in place.
			panel.SetActive(false);
			var entry = panel.GetComponent<DictionaryEntryDataContainer>();
			// With furigana on, the word view's text carries markup after the kanji, which is why
			// the assertion matches a tag after 私 and the reading after it rather than the bare
			// word.
			var word = Add<DictionaryEntryWordTextView>(panel, "Word", ("_withFurigana", true));
			var reading = Add<DictionaryEntryReadingTextView>(panel, "Reading");
			var meaning = Add<DictionaryEntryMeaningTextView>(panel, "Meaning");
			var audio = Add<DictionaryEntryWordAudioButton>(panel, "Audio");
			// The more-info button gets the screen it opens and the variable it writes the shown
			// word into; both are checked after the click.
			var (moreInfo, current) = (Screen(Node("WordPopup")), Asset<DictionaryEntryVariable>());
			var more = Add<OpenWordMoreInfoPopupButton>(panel, "MoreInfo", ("_wordPopupScreen", moreInfo), ("_currentWord", current));
			// The calligraphy popup (014) shows the characters of the word one by one.
			var popup = Node("CalligraphyPopup", null, typeof(JapaneseCharacterDataContainer));
			var (calligraphy, variable) = (Screen(popup), Asset<CalligraphyCharactersReactiveVariable>());
			var visible = popup.GetComponent<JapaneseCharacterDataContainer>();
			// The draw button writes the word's characters into the same variable the setter
			// reads, so clicking it ends with 私 in the popup's visible character container.
			Fill(popup.AddComponent<WordCalligraphyDataContainer>(), ("_visibleCharacterData", visible));
			Fill(popup.AddComponent<WordCalligraphyDataSetterFromVariable>(), ("_variable", variable));
			var draw = Add<OpenWordCalligraphyPopupButton>(panel, "Draw", ("_wordCalligraphyPopup", calligraphy), ("_characterVariable", variable));
			panel.SetActive(true);
			// One frame lets the components run their start step before the entry receives a word.
			PlayerLoop.RunFrames(1);

			entry.SetValue(data.Words.Get("K00101"));
			Assert.Matches("^私<.*わたし", Text(word));
			Assert.Equal(("わたし", "I"), (Text(reading), Text(meaning)));
			// A short clip (4410 samples at 44100 Hz, a tenth of a second) is registered under the
			// address loaded for K00101, so the assertion can compare the AudioSource's clip with
			// this exact object.
			var clip = AudioClip.Create("watashi", 4410, 1, 44100, false);
			Addressables.Register("Audio/Words/K00101", clip);
			Click(audio);
			Click(more);
			Click(draw);
			// Two frames run after the three clicks, before the audio source and both popups are
			// checked.
			PlayerLoop.RunFrames(2);
			Assert.Equal(clip, panel.GetComponent<AudioSource>().clip);
			Assert.Equal((true, "K00101"), (moreInfo.IsInStack.Value, current.Value.Key));
			Assert.Equal((true, new Kanji('私')), (calligraphy.IsInStack.Value, visible.Value));

			// A verb shows its polite form until the dictionary form is open, and plays that form's audio.
			entry.SetValue(data.Words.Get("K00048"));
			Assert.Matches("^行<.*い.*きます$", Text(word));
			// The verb's audio address ends with the key plus "bv", the polite verb form's tag,
			// matching the polite form shown as the word.
			Assert.Equal(("いきます", "to go", "Audio/Verbs/K00048bv"), (Text(reading), Text(meaning), entry.Value.AudioFileAddress));
			// は: the reading is the word, hidden; the meaning tells how it is read.
			entry.SetValue(data.Words.Get("K00004"));
			// The reading object is deactivated rather than left empty.
			Assert.False(reading.gameObject.activeSelf);
			Assert.Contains("The particle は is read \"wa\".", Text(meaning));
			Object.DestroyImmediate(panel);
			Object.DestroyImmediate(popup);
		}

		/// <summary>
		/// Keeps the order of the entries, so two key arrays compare position by position.
		/// </summary>
		private static string[] Keys(DictionaryEntry[] entries) => entries.Select(e => e.Key).ToArray();

		[Fact]
		public void SearchSortAndTagFiltersNarrowTheWordListAndTheSortIsKept()
		{
			using var data = new GameData().Start();
			// Only these five words are unlocked, so the discovered list holds exactly them.
			foreach (var key in new[] { "K00101", "K00004", "K00048", "K00200", "K00076" })
				data.WordsSaved.UnlockWord(key, false);
			var book = Node("WordBook");
			book.SetActive(false);
			var screen = Screen(book);
			var filter = Fill(book.AddComponent<DictionaryEntryFilterDataContainer>(), ("_wordsDueDate", data.LearningWords));
			var list = Fill(book.AddComponent<WordListDataContainer>(), ("_wordsDueDate", data.LearningWords));
			Fill(book.AddComponent<DictionaryEntryExistingsFilterDataContainer>(), ("_learntWords", data.LearningWords));
			Add<DictionaryWordListDataSetter>(book, "Setter", ("_savedWords", data.WordsSaved));
			// The toggle is set to alphabetical, ascending order; clicking it further down changes
			// the list's first word.
			var sort = Add<DictionaryEntrySortFilterToggle>(book, "Alphabetical", ("_sorting", DictionaryEntryFilter.Sorting.Alphabetical), ("_sortingOrder", SortingOrder.Asc));
			// The instancier clones this prefab once for each tag found among the listed words,
			// under the Tags object.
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
			// Several words contain "i"; K00101 ranks first.
			filter.Search("i");
			Assert.Equal("K00101", list.WordList.Value[0].Key);
			filter.Search("");
			Assert.False(filter.HasAnyFilterActive.Value);

			PointerClick(sort);
			PlayerLoop.RunFrames(2);
			Assert.Equal("K00048", list.WordList.Value[0].Key);
			// A new DictionaryEntryFilter on the same save holder reads back the sort the toggle
			// chose, even after the localization folder restarts.
			data.Localization.Folder.Restart();
			var next = new DictionaryEntryFilter(data.LearningWords);
			Assert.Equal((DictionaryEntryFilter.Sorting.Alphabetical, SortingOrder.Asc), (next.SortingType, next.SortingOrder));

			// One toggle a tag of the listed words (Food, Geography); Food keeps the coffee.
			var toggles = tags.GetComponentsInChildren<WordTagDataContainer>();
			// Only tags of listed words get a toggle, in this order.
			Assert.Equal(new[] { "Food", "Geography" }, toggles.Select(t => t.Value.Key));
			PointerClick(toggles[0]);
			PlayerLoop.RunFrames(2);
			// Turning on the Food tag leaves K00200 alone in the list, and the filter now counts
			// as active.
			Assert.Equal(new[] { "K00200" }, Keys(list.WordList.Value));
			Assert.True(filter.HasAnyFilterActive.Value);
			Object.DestroyImmediate(book);
		}

		[Fact]
		public void TheShownEntryIsAddedToTheCustomListOnceAndRemoved()
		{
			using var data = new GameData().Start();
			var root = Node("CustomList", null, typeof(DictionaryEntryListDataContainer));
			root.SetActive(false);
			var empty = Node("Empty", root);
			// Each row of the list gets its own entry container with a word view, so the row's
			// text can be read back.
			var list = List(root, row => Add<DictionaryEntryWordTextView>(row.AddComponent<DictionaryEntryDataContainer>().gameObject, "Word"),
				typeof(DictionaryEntryDynamicListView));
			// The empty feedback object is shown while the list has no entries, as the first
			// assertion checks.
			Fill(list.GetComponent<DictionaryEntryDynamicListView>(), ("_emptyListFeedbackContent", new Optional<GameObject>(empty)));
			var shown = Node("Shown", root, typeof(DictionaryEntryDataContainer));
			var add = Add<AddCurrentEntryToListButton>(shown, "Add");
			var remove = Add<AddCurrentEntryToListButton>(shown, "Remove", ("_remove", true));
			var selected = Node("Selected", shown);
			// The switcher is added through its type name and is given the add button, the remove
			// button and the object shown while the entry is in the list.
			Fill(shown.AddComponent(GameType("DictionaryEntryListAddRemoveButtonSwitcher")), ("_addButton", add), ("_removeButton", remove), ("_selectedObjectContent", selected));
			root.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.True(empty.activeSelf);
			(bool, bool, bool, bool) Shown() => (add.gameObject.activeSelf, remove.gameObject.activeSelf, selected.activeSelf, empty.activeSelf);

			// Shown() returns, in order: add button, remove button, selected object, empty
			// feedback.
			shown.GetComponent<DictionaryEntryDataContainer>().SetValue(data.Words.Get("K00101"));
			Click(add);
			// A second click on add still leaves a single row, so adding an entry already in the
			// list does nothing.
			Click(add);
			PlayerLoop.RunFrames(2);
			Assert.Equal("私", Text(Rows(list).Single().GetComponentInChildren<DictionaryEntryWordTextView>()));
			// Once the entry is in the list, add is hidden, remove and the selected object are
			// shown, and the empty feedback disappears.
			Assert.Equal((false, true, true, false), Shown());
			Click(remove);
			PlayerLoop.RunFrames(2);
			Assert.Empty(root.GetComponent<DictionaryEntryListDataContainer>().List);
			// Removing the entry reverses every one of the four states.
			Assert.Equal((true, false, false, true), Shown());
			Object.DestroyImmediate(root);
		}

		[Fact]
		public void ALinkInATextOpensTheTooltipOfItsEntry()
		{
			using var data = new GameData().Start();
			var prefab = new TooltipPrefab("WordTooltip");
			// The text gets link tags, and its tooltip opener receives the saves and dictionaries
			// it needs to resolve them.
			var text = Linked(data.JapaneseTexts.GetText("Coffee").GetText(), prefab, typeof(WordTooltipOpener), ("_wordSavedData", data.WordsSaved),
				("_conjugationSavedData", data.ConjugationSaved), ("_dictionaries", data.Dictionaries), ("_furiganaSaveData", data.Furigana));

			// The coffee is known: its meaning; the adjective's word is not.
			data.WordsSaved.UnlockWord("K00200", false);
			// A "w:" link names a word by its key.
			ClickLink(text, "w:K00200");
			Assert.Equal("coffee", Tooltip("WordTooltip", "Text"));
			Assert.Contains("コーヒー", Tooltip("WordTooltip", "Title"));
			// An "a:" link names the adjective by its key plus the "z" dictionary-form tag; its
			// base word is not unlocked, so the tooltip says it is unknown.
			ClickLink(text, "a:K00111z");
			Assert.Equal("You don't know this word yet.", Tooltip("WordTooltip", "Text"));

			// A lesson text links the entry by its key alone.
			var lesson = Linked("<link=K00048>行く</link>", prefab, typeof(DictionaryEntryInTextTooltipOpener), ("_dictionary", data.Words), ("_furiganaSaveData", data.Furigana));
			// In a lesson text the link id is the plain key, with no prefix.
			ClickLink(lesson, "K00048");
			Assert.Equal("to go", Tooltip("WordTooltip", "Text"));
			Object.DestroyImmediate(text.gameObject);
			Object.DestroyImmediate(lesson.gameObject);
		}
	}
}
