using System.Linq;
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
		private static string Kanji(KanjiModel[] list) => new string(list.Select(k => k.KanjiEntry.Kanji).ToArray());

		/// <summary>
		/// Toggles of the filter screen under the parent: each a Toggle with the game's filter toggle, its fields set.
		/// </summary>
		private static T Toggle<T>(GameObject parent, string name, params (string, object)[] fields) where T : Component => Add<T>(parent, name, fields);

		[Fact]
		public void TheKanjiListIsSearchedFilteredAndSortedAndTheSortIsKept()
		{
			using var data = new GameData().Start();
			foreach (var word in new[] { "K00101", "K00048", "K00301" })
				data.WordsSaved.UnlockWord(word, false);
			var dex = Node("Kanjidex");
			dex.SetActive(false);
			var screen = Screen(dex);
			var filter = dex.AddComponent<KanjiFilterDataContainer>();
			var list = dex.AddComponent<KanjiListDataContainer>();
			dex.AddComponent<KanjidexExistingFilterDataContainer>();
			SerializedFields.Set(dex.AddComponent<KanjidexListDataSetter>(), "_wordSavedData", data.WordsSaved);
			var rows = List(dex, row => SerializedFields.Set(row.AddComponent<KanjiListRowDataSetter>(), "_dataList",
				Enumerable.Range(0, 5).Select(i => Node("Cell" + i, row).AddComponent<KanjiModelReactiveDataContainer>()).ToArray()), typeof(KanjiListView));
			var input = Node("Search", dex).AddComponent<TMP_InputField>().gameObject.AddComponent<KanjiListInputField>();
			var grade1 = Toggle<KanjiSchoolGradeFilterToggle>(dex, "Grade1", ("_schoolGrade", "1"));
			var grade5 = Toggle<KanjiSchoolGradeFilterToggle>(dex, "Grade5", ("_schoolGrade", "5"));
			var hide = Toggle<KanjiHideNotUnlockedFilterToggle>(dex, "HideLocked");
			var common = Toggle<KanjiFrequencyFilterToggle>(dex, "Frequent", ("_frequency", 2));
			Node("Label", common.gameObject).AddComponent<TextMeshProUGUI>();
			var byStrokes = Toggle<KanjiModelSortFilterToggle>(dex, "ByStrokes", ("_sorting", (object)KanjiModelFitler.Sorting.Stroke), ("_sortingOrder", SortingOrder.Desc));
			dex.SetActive(true);
			screen.Open();
			PlayerLoop.RunFrames(2);

			Assert.Equal("私行好町区東京田", Kanji(list.List.Value));
			Assert.Equal('私', list.SelectedElement.Value.KanjiEntry.Kanji);
			// Five a row: the second row ends with empty cells.
			Assert.Equal("東京田", new string(Rows(rows)[1].GetComponentsInChildren<KanjiModelReactiveDataContainer>().Where(c => c.Value != null)
				.Select(c => c.Value.KanjiEntry.Kanji).ToArray()));
			// Only the grades of the list have a toggle.
			Assert.True(grade1.gameObject.activeSelf);
			Assert.False(grade5.gameObject.activeSelf);

			// A reading, a meaning, the kanji itself: only known kanji are found.
			input.GetComponent<TMP_InputField>().text = "わたし";
			Assert.Equal("私", Kanji(list.List.Value));
			input.GetComponent<TMP_InputField>().text = "Town";
			Assert.Equal("町", Kanji(list.List.Value));
			input.GetComponent<TMP_InputField>().text = "東京";
			Assert.Empty(list.List.Value);
			Assert.Null(list.SelectedElement.Value);
			input.GetComponent<TMP_InputField>().text = "";

			PointerClick(grade1);
			PlayerLoop.RunFrames(2);
			Assert.Equal("町田", Kanji(list.List.Value));
			PointerClick(grade1);
			PointerClick(hide);
			PlayerLoop.RunFrames(2);
			Assert.Equal("私行町田", Kanji(list.List.Value));
			Assert.True(filter.HasAnyFilterActive.Value);
			// Two of three frequency marks lit: the two locked kanji of that frequency.
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Text(common.GetComponentInChildren<TMP_Text>()), "#346524>\\+").Count);
			PointerClick(hide);
			PointerClick(common);
			PlayerLoop.RunFrames(2);
			Assert.Equal("東京", Kanji(list.List.Value));
			PointerClick(common);
			PointerClick(byStrokes);
			PlayerLoop.RunFrames(2);
			Assert.Equal("東京私町行好田区", Kanji(list.List.Value));
			data.Localization.Folder.Restart();
			Assert.Equal((KanjiModelFitler.Sorting.Stroke, SortingOrder.Desc), (new KanjiModelFitler().SortingType, new KanjiModelFitler().SortingOrder));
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
			SerializedFields.Set(dex.AddComponent(GameType("KanjidexRadicalListDataSetter")), "_wordSavedData", data.WordsSaved);
			var rows = List(dex, row => Add(GameType("KanjiRadicalMeaningText"), row.AddComponent<KanjiRadicalModelReactiveDataContainer>().gameObject, "Meaning"),
				typeof(KanjiRadicalListView));
			SerializedFields.Set(rows.GetComponent<KanjiRadicalListView>(), "_columnCount", 1);
			var input = Node("Search", dex).AddComponent<TMP_InputField>();
			input.gameObject.AddComponent(GameType("KanjiRadicalListInputField"));
			var togglePrefab = Prefabs.Create("StrokeToggle");
			togglePrefab.AddComponent<Toggle>();
			togglePrefab.AddComponent<ReactiveIntDataContainer>();
			togglePrefab.AddComponent<KanjiRadicalStrokeCountFilterToggle>();
			var strokes = Node("Strokes", dex);
			SerializedFields.Set(SerializedFields.Set(strokes.AddComponent<PrefabBasedPoolHandler>(), "_prefab", togglePrefab), "_container", strokes);
			strokes.AddComponent<KanjiRadicalStrokeCountFilterToggleInstantier>();
			strokes.SetActive(false);
			var byStrokes = Add<KanjiRadicalModelSortFilterToggle>(dex, "ByStrokesDesc", ("_sortingOrder", SortingOrder.Desc));
			var selected = Node("Selected", dex, typeof(KanjiRadicalModelReactiveDataContainer), typeof(KanjiRadicalListSelectedElementDataSetter));
			var kanji = Node("KanjiOfRadical", selected, typeof(KanjiListDataContainer));
			SerializedFields.Set(kanji.AddComponent<KanjiListFromRadicalDataSetter>(), "_wordSavedData", data.WordsSaved);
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
			input.text = "ぎょう";
			Assert.Equal("彳", Radicals());
			input.text = "";

			PointerClick(strokes.GetComponentsInChildren<KanjiRadicalStrokeCountFilterToggle>()[1]);
			PlayerLoop.RunFrames(2);
			Assert.Equal("彳女子", Radicals());
			PointerClick(strokes.GetComponentsInChildren<KanjiRadicalStrokeCountFilterToggle>()[3]);
			PointerClick(byStrokes);
			PlayerLoop.RunFrames(2);
			Assert.Equal("禾田彳女子", Radicals());
			Object.DestroyImmediate(dex);
		}
	}
}
