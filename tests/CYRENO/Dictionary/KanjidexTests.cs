/*
 * Builds parts of the kanji dictionary screens from game components and checks what they show: the
 * kanji list with its search, filter toggles and sort, the radical list, the detail screen of a
 * selected kanji, a custom kanji list, and link tooltips. Each test starts the game data, unlocks
 * a few words, and builds a hierarchy under an inactive root. It then fills serialized fields,
 * activates the root, and runs player-loop frames so the reactive components can update. Finally
 * it asserts on container values, texts and active states, and destroys the root.
 */
using System.Linq;
using JapaneseCalligraphy;
using Tests.Tooltips;
using TMPro;
using Tools;
using Tools.Enums;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Dictionary.DictionaryScene;

namespace Tests.CYRENO.Dictionary
{
	public class KanjidexTests
	{
		/// <summary>
		/// Joins the kanji of the models in list order into one string, so a whole ordered list is
		/// compared at once; models for 私 then 行 give "私行".
		/// </summary>
		private static string Kanji(KanjiModel[] list) => new string(list.Select(k => k.KanjiEntry.Kanji).ToArray());

		[Fact]
		public void TheKanjiListIsSearchedFilteredAndSortedAndTheSortIsKept()
		{
			// The started game data is disposed when the test method ends, whatever the outcome.
			using var data = new GameData().Start();
			foreach (var word in new[] { "K00101", "K00048", "K00301" })
				data.WordsSaved.UnlockWord(word, false);
			var dex = Node("Kanjidex");
			// Unity defers Awake on components added to an inactive object, so they only
			// initialise at the activation further down, after every field has been filled.
			dex.SetActive(false);
			var screen = Screen(dex);
			var filter = dex.AddComponent<KanjiFilterDataContainer>();
			var list = dex.AddComponent<KanjiListDataContainer>();
			dex.AddComponent<KanjidexExistingFilterDataContainer>();
			Fill(dex.AddComponent<KanjidexListDataSetter>(), ("_wordSavedData", data.WordsSaved));
			// Each row template holds five kanji cells, so the list view lays the kanji out five
			// to a row.
			var rows = List(dex, row => Fill(row.AddComponent<KanjiListRowDataSetter>(), ("_dataList",
				Enumerable.Range(0, 5).Select(i => Node("Cell" + i, row).AddComponent<KanjiModelReactiveDataContainer>()).ToArray())), typeof(KanjiListView));
			var input = Node("Search", dex, typeof(TMP_InputField), typeof(KanjiListInputField)).GetComponent<TMP_InputField>();
			var grade1 = Add<KanjiSchoolGradeFilterToggle>(dex, "Grade1", ("_schoolGrade", "1"));
			var grade5 = Add<KanjiSchoolGradeFilterToggle>(dex, "Grade5", ("_schoolGrade", "5"));
			var hide = Add<KanjiHideNotUnlockedFilterToggle>(dex, "HideLocked");
			var common = Add<KanjiFrequencyFilterToggle>(dex, "Frequent", ("_frequency", 2));
			Node("Label", common.gameObject, typeof(TextMeshProUGUI));
			// Sorts by stroke count, descending, once clicked.
			var byStrokes = Add<KanjiModelSortFilterToggle>(dex, "ByStrokes", ("_sorting", KanjiModelFitler.Sorting.Stroke), ("_sortingOrder", SortingOrder.Desc));
			dex.SetActive(true);
			screen.Open();
			// Two frames let the data setter fill the list and the list view and toggles react
			// before anything is asserted.
			PlayerLoop.RunFrames(2);

			// With no filter and no search, all eight kanji of the words in the data are listed.
			Assert.Equal("私行好町区東京田", Kanji(list.List.Value));
			// The first element of the list becomes the selection by default.
			Assert.Equal('私', list.SelectedElement.Value.KanjiEntry.Kanji);
			// Five a row: the second row ends with empty cells.
			Assert.Equal("東京田", new string(Rows(rows)[1].GetComponentsInChildren<KanjiModelReactiveDataContainer>().Where(c => c.Value != null)
				.Select(c => c.Value.KanjiEntry.Kanji).ToArray()));
			// Only the grades of the list have a toggle.
			Assert.Equal((true, false), (grade1.gameObject.activeSelf, grade5.gameObject.activeSelf));

			// A reading, a meaning, the kanji itself: only known kanji are found.
			input.text = "わたし";
			// The search is applied at once on setting the text; no frame is run before asserting.
			Assert.Equal("私", Kanji(list.List.Value));
			input.text = "Town";
			Assert.Equal("町", Kanji(list.List.Value));
			// Neither kanji is known, so the selection is cleared.
			input.text = "東京";
			Assert.Null(list.SelectedElement.Value);
			// Clearing the search restores the full list before the toggles are tried.
			input.text = "";

			PointerClick(grade1);
			PlayerLoop.RunFrames(2);
			// Only the grade-1 kanji remain.
			Assert.Equal("町田", Kanji(list.List.Value));
			// A second click turns the grade filter off again, so each toggle is checked on its
			// own.
			PointerClick(grade1);
			PointerClick(hide);
			PlayerLoop.RunFrames(2);
			Assert.Equal("私行町田", Kanji(list.List.Value));
			// The filter container reports an active filter while the hide-locked toggle is on.
			Assert.True(filter.HasAnyFilterActive.Value);
			// The two locked kanji of the second frequency.
			PointerClick(hide);
			PointerClick(common);
			PlayerLoop.RunFrames(2);
			Assert.Equal("東京", Kanji(list.List.Value));
			PointerClick(common);
			PointerClick(byStrokes);
			PlayerLoop.RunFrames(2);
			// Stroke count, descending: 東 and 京 first, 区 last.
			Assert.Equal("東京私町行好田区", Kanji(list.List.Value));
			data.Localization.Folder.Restart();
			// Fresh filter instances read back the stroke sort and descending order picked above,
			// so the choice outlives the filter object.
			Assert.Equal((KanjiModelFitler.Sorting.Stroke, SortingOrder.Desc), (new KanjiModelFitler().SortingType, new KanjiModelFitler().SortingOrder));
			// Destroyed at once so later tests start from an empty scene.
			Object.DestroyImmediate(dex);
		}
	
		[Fact]
		public void RadicalsAreSearchedFilteredByStrokesAndSortedAndShowTheirKnownKanji()
		{
			using var data = new GameData().Start();
			data.WordsSaved.UnlockWord("K00301", false);
			var dex = Node("Radicals");
			dex.SetActive(false);
			var screen = Screen(dex);
			dex.AddComponent<KanjiRadicalFilterDataContainer>();
			var list = dex.AddComponent<KanjiRadicalListDataContainer>();
			dex.AddComponent<KanjidexRadicalExistingFilterDataContainer>();
			// The setter type is looked up by name through GameType, like the other name-based
			// components below.
			Fill(dex.AddComponent(GameType("KanjidexRadicalListDataSetter")), ("_wordSavedData", data.WordsSaved));
			var rows = List(dex, row => Add(GameType("KanjiRadicalMeaningText"), row.AddComponent<KanjiRadicalModelReactiveDataContainer>().gameObject, "Meaning"),
				typeof(KanjiRadicalListView));
			// One column makes each row a single radical, so Rows(rows)[0] is the first radical.
			Fill(rows.GetComponent<KanjiRadicalListView>(), ("_columnCount", 1));
			var input = Node("Search", dex, typeof(TMP_InputField), GameType("KanjiRadicalListInputField")).GetComponent<TMP_InputField>();
			var togglePrefab = Prefabs.Create("StrokeToggle");
			togglePrefab.AddComponent<Toggle>();
			togglePrefab.AddComponent<ReactiveIntDataContainer>();
			togglePrefab.AddComponent<KanjiRadicalStrokeCountFilterToggle>();
			var strokes = Node("Strokes", dex);
			// The pool handler instantiates the stroke toggle prefab under the strokes node; the
			// instantiator beside it asks for one toggle per stroke count.
			Fill(strokes.AddComponent<PrefabBasedPoolHandler>(), ("_prefab", togglePrefab), ("_container", strokes));
			strokes.AddComponent<KanjiRadicalStrokeCountFilterToggleInstantier>();
			// The panel starts closed; it is opened before the first assertion.
			strokes.SetActive(false);
			var byStrokes = Add<KanjiRadicalModelSortFilterToggle>(dex, "ByStrokesDesc", ("_sortingOrder", SortingOrder.Desc));
			// This container follows the list selection, and the child below lists the known kanji
			// of the selected radical.
			var selected = Node("Selected", dex, typeof(KanjiRadicalModelReactiveDataContainer), typeof(KanjiRadicalListSelectedElementDataSetter));
			var kanji = Node("KanjiOfRadical", selected, typeof(KanjiListDataContainer));
			Fill(kanji.AddComponent<KanjiListFromRadicalDataSetter>(), ("_wordSavedData", data.WordsSaved));
			dex.SetActive(true);
			screen.Open();
			PlayerLoop.RunFrames(2);
			string Radicals() => string.Concat(list.List.Value.Select(r => r.Radical.Radical));

			// The filter panel, opened, has a toggle a stroke count of the list. Fewest strokes first; a row each with its meaning.
			strokes.SetActive(true);
			Assert.Equal("厶匚亠彳女子木禾田", Radicals());
			Assert.Equal("private", Text(Rows(rows)[0].GetComponentInChildren<TMP_Text>()));
			Assert.Equal(new[] { 2, 3, 4, 5 }, strokes.GetComponentsInChildren<ReactiveIntDataContainer>().Select(t => t.Value));
			input.text = "Rice";
			Assert.Equal("田", Radicals());
			// The selected radical lists its known kanji: 町 and 田 are known, not 私.
			Assert.Equal("町田", string.Concat(kanji.GetComponent<KanjiListDataContainer>().List.Value.Select(k => k.KanjiEntry.Kanji)));
			input.text = "";

			// Index 1 is the 3-stroke toggle, leaving 彳女子.
			PointerClick(strokes.GetComponentsInChildren<KanjiRadicalStrokeCountFilterToggle>()[1]);
			PlayerLoop.RunFrames(2);
			Assert.Equal("彳女子", Radicals());
			// The 3-stroke toggle stays on, so adding the 5-stroke one gives both groups; sorted
			// descending, the 5-stroke 禾田 come before 彳女子.
			PointerClick(strokes.GetComponentsInChildren<KanjiRadicalStrokeCountFilterToggle>()[3]);
			PointerClick(byStrokes);
			PlayerLoop.RunFrames(2);
			Assert.Equal("禾田彳女子", Radicals());
			Object.DestroyImmediate(dex);
		}
	
		[Fact]
		public void TheSelectedKanjiOpensItsDetailWithItsTextsRadicalsSimilarKanjiAndGrade()
		{
			using var data = new GameData().Start();
			data.WordsSaved.UnlockWord("K00301", false);
			data.WordsSaved.UnlockWord("K00076", false);
			var dex = Node("Kanjidex");
			dex.SetActive(false);
			var list = dex.AddComponent<KanjiListDataContainer>();
			// Counts only unlocked kanji and puts the count in place of #VALUE, giving "2 known"
			// here.
			var count = Add(GameType("KanjiListResultCountView"), dex, "Count", ("_gameText", GameText.FromText("#VALUE known")), ("_countOnlyUnlocked", true));
			var info = Node("KanjiInfo", dex, typeof(KanjiModelReactiveDataContainer));
			var infoScreen = Screen(info);
			// Opens the info screen when the list selection changes and copies the selected model
			// into the info container.
			Fill(dex.AddComponent(GameType("KanjiInfoScreenOpenerAccordingToKanjiSelection")), ("_listData", list), ("_screen", infoScreen),
				("_kanjiModelData", info.GetComponent<KanjiModelReactiveDataContainer>()));
			var meaning = Add<KanjiMeaningText>(info, "Meaning");
			var kun = Add<KanjiReadingsText>(info, "Kun", ("_type", KanjiReadingType.Kun));
			var on = Add<KanjiReadingsText>(info, "On", ("_type", KanjiReadingType.On));
			var strokes = Add<KanjiStrokeCountText>(info, "Strokes", ("_withPrefix", true));
			var grade = Add<KanjiSchoolGradeText>(info, "Grade", ("_withPrefix", true));
			var jlpt = Add<KanjiJLPTText>(info, "JLPT");
			var words = Add<KanjiWordListText>(info, "Words", ("_wordsSaveData", data.WordsSaved));
			var radicals = Add<TextMeshProUGUI>(info, "Radicals");
			Add(GameType("RadicalsOfKanjiListView"), info, "RadicalList", ("_radicalDictionary", data.Radicals), ("_content", radicals.gameObject), ("_text", radicals));
			var similar = Add<TextMeshProUGUI>(info, "Similar");
			Add(GameType("SimilarKanjiListView"), info, "SimilarList", ("_wordsSaveData", data.WordsSaved), ("_content", similar.gameObject), ("_text", similar));
			var gradeColor = Add<Image>(info, "GradeColor").gameObject.AddComponent<KanjiSchoolGradeColorView>();
			var calligraphy = Asset<CalligraphyCharactersReactiveVariable>();
			var calligraphyScreen = Screen(Node("CalligraphyPopup"));
			var draw = Add<OpenKanjiCalligraphyButton>(info, "Draw", ("_wordCalligraphyPopup", calligraphyScreen), ("_characterVariable", calligraphy));
			var (kanjiPopup, shownKanji) = (Screen(Node("KanjiPopup")), Asset<KanjiModelVariable>());
			var more = Add<OpenKanjiInfoPopupButton>(info, "Info", ("_kanjiInfoPopup", kanjiPopup), ("_variable", shownKanji));
			dex.SetActive(true);
			// One frame runs the initialisation before the list is set.
			PlayerLoop.RunFrames(1);

			// The first known kanji is selected: its detail screen opens. The known ones are counted.
			list.SetList(data.WordsSaved.GetAllKanjis());
			PlayerLoop.RunFrames(1);
			Assert.Equal((true, "2 known"), (infoScreen.IsInStack.Value, Text(count)));
			// The on-reading text object is inactive for 町.
			Assert.Equal(("town", "まち", false, "7 strokes", "Grade 1", "N4"), (Text(meaning), Text(kun), on.gameObject.activeSelf, Text(strokes), Text(grade), Text(jlpt)));
			// The words text links each of the two unlocked words by its key.
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Text(words), "<link=K00(301|076)>").Count);
			Assert.Equal("町：<link=7530>田</link>", Text(radicals));
			Assert.Equal("<link=田>田</link>", Text(similar));
			Assert.Equal(SchoolGradeConstants.GetColorFromSchoolGrade("1"), gradeColor.GetComponent<Image>().color);
			// Drawing puts the shown kanji into the calligraphy variable and pushes the
			// calligraphy popup.
			Click(draw);
			Assert.Equal("町", calligraphy.Value.Characters.Single().ToString());
			Assert.True(calligraphyScreen.IsInStack.Value);
			// The info button copies the shown model into the kanji variable and opens the kanji
			// popup.
			Click(more);
			Assert.Equal((true, '町'), (kanjiPopup.IsInStack.Value, shownKanji.Value.KanjiEntry.Kanji));

			// 田's similar kanji 町 is known; 東's are none, its radical 木.
			list.Select(list.List.Value.Single(k => k.KanjiEntry.Kanji == '東'));
			Assert.Equal(("east", false, "東：<link=6728>木</link>"), (Text(meaning), similar.gameObject.activeSelf, Text(radicals)));
			// Clearing the selection takes the info screen off the stack.
			list.Select(null);
			Assert.False(infoScreen.IsInStack.Value);
			Object.DestroyImmediate(dex);
		}
	
		[Fact]
		public void KanjiJoinTheCustomListAndLinksOpenKanjiAndRadicalTooltips()
		{
			using var data = new GameData().Start();
			// The achievement follows the word saves and needs a value of 2.
			var achievement = Asset<KanjiUnlockAchievementData>(("_wordSavedData", data.WordsSaved), ("_maxValue", 2));
			var progress = achievement.CurrentValueProperty;
			data.WordsSaved.UnlockWord("K00301", false);
			PlayerLoop.RunFrames(1);
			// Unlocking one word brings the progress to 2, matching the two kanji 町 and 田 the
			// custom list receives later.
			Assert.Equal(2, progress.Value);
			Assert.True(achievement.CanBeUnlocked());

			var root = Node("CustomKanjiList");
			root.SetActive(false);
			var custom = root.AddComponent<KanjiModelListDataContainer>();
			var rows = List(root, row => Add<KanjiModelText>(row.AddComponent<KanjiModelReactiveDataContainer>().gameObject, "Kanji"), typeof(KanjiDynamicListView));
			var shown = Node("Shown", root, typeof(KanjiModelReactiveDataContainer));
			var add = Add<AddCurrentKanjiToListButton>(shown, "Add");
			var remove = Add<AddCurrentKanjiToListButton>(shown, "Remove", ("_remove", true));
			// The switcher shows either the add or the remove button, depending on whether the
			// shown kanji is already in the list.
			Fill(shown.AddComponent(GameType("KanjiListAddRemoveButtonSwitcher")), ("_addButton", add), ("_removeButton", remove), ("_selectedObjectContent", Node("Selected", shown)));
			root.SetActive(true);
			PlayerLoop.RunFrames(1);
			var models = data.WordsSaved.GetAllKanjis(true);
			foreach (var model in models)
			{
				// Each unlocked kanji is shown in turn and added, so after the loop the shown
				// kanji is 田, the last one.
				shown.GetComponent<KanjiModelReactiveDataContainer>().SetValue(model);
				Click(add);
			}
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { "町", "田" }, Rows(rows).Select(r => Text(r.GetComponentInChildren<KanjiModelText>())));
			// 田 is already in the list, so only remove is offered.
			Assert.False(add.gameObject.activeSelf);
			// Removes the shown kanji 田, leaving 町 and offering add again.
			Click(remove);
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { "町" }, Rows(rows).Select(r => Text(r.GetComponentInChildren<KanjiModelText>())));
			Assert.True(add.gameObject.activeSelf);
			Object.DestroyImmediate(root);

			// The kanji of a word tooltip's title, a kanji and a radical in a text.
			var prefab = new TooltipPrefab("KanjiTooltip");
			// The title opener checks the word saves, so the unknown 東 gets the not-yet-known text
			// instead of its meaning.
			var title = Linked("<link=町>町</link><link=東>東</link>", prefab, typeof(KanjiTooltipOpener), ("_wordSavedData", data.WordsSaved), ("_kanjiDictionary", data.Kanjidex));
			ClickLink(title, "町");
			Assert.Equal("town", Tooltip("KanjiTooltip", "Text"));
			ClickLink(title, "東");
			Assert.Equal("You don't know this word yet.", Tooltip("KanjiTooltip", "Text"));
			// This opener reads only the kanji dictionary, so 行 shows its meaning although no word
			// with it was unlocked here.
			var lesson = Linked("<link=行>行</link>", prefab, typeof(KanjiEntryInTextTooltipOpener), ("_dictionary", data.Kanjidex));
			ClickLink(lesson, "行");
			Assert.Equal(("行", "go"), (Tooltip("KanjiTooltip", "Title"), Tooltip("KanjiTooltip", "Text")));
			var radical = Linked("<link=5F73>彳</link>", prefab, GameType("KanjiRadicalInTextTooltipOpened"), ("_dictionary", data.Radicals));
			// The link is clicked by its id, not by the character it shows.
			ClickLink(radical, "5F73");
			Assert.Equal(("彳 (ぎょうにんべん)", "step"), (Tooltip("KanjiTooltip", "Title"), Tooltip("KanjiTooltip", "Text")));
			Object.DestroyImmediate(title.gameObject);
			Object.DestroyImmediate(lesson.gameObject);
			Object.DestroyImmediate(radical.gameObject);
		}
	}
}
