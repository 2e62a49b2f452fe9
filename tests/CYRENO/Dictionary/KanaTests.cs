using System.Linq;
using Japanese;
using NinjaKana;
using TMPro;
using Tools;
using UITools;
using UnityEngine;
using Xunit;
using static Tests.CYRENO.Dictionary.DictionaryScene;

namespace Tests.CYRENO.Dictionary
{
	public class KanaTests
	{
		[Fact]
		public void TheKanaChartShowsHiraganaOrKatakanaWithTheUnknownKanaFaded()
		{
			using var data = new GameData().Start();
			data.WordsSaved.UnlockWord("K00101", false);
			data.WordsSaved.UnlockWord("K00200", false);
			var chart = Node("KanaChart", null, typeof(ReactiveBoolDataContainer));
			chart.GetComponent<ReactiveBoolDataContainer>().SetValue(true);
			chart.SetActive(false);
			var list = List(chart, row =>
			{
				var cells = Enumerable.Range(0, 5).Select(i =>
				{
					var cell = Node("Cell" + i, row, typeof(KanaDataContainer), typeof(ReactiveBoolDataContainer));
					var kana = Add<TextMeshProUGUI>(cell, "Kana").gameObject.AddComponent<GameColorApplier>();
					var romaji = Add<TextMeshProUGUI>(cell, "Romaji").gameObject.AddComponent<GameColorApplier>();
					SerializedFields.Set(SerializedFields.Set(cell.AddComponent<KanaChartElementKnownIndicatorView>(), "_kanaColor", kana), "_romanjiColor", romaji);
					return cell;
				}).ToArray();
				SerializedFields.Set(SerializedFields.Set(row.AddComponent<KanaChartRowDataSetter>(), "_kanaDataContainers",
					cells.Select(c => c.GetComponent<KanaDataContainer>()).ToArray()), "_isKnownDataContainers", cells.Select(c => c.GetComponent<ReactiveBoolDataContainer>()).ToArray());
			}, typeof(KanaChartListView));
			SerializedFields.Set(list.GetComponent<KanaChartListView>(), "_wordSaveData", data.WordsSaved);
			chart.SetActive(true);
			PlayerLoop.RunFrames(1);
			(string, float) Cell(int row, int column)
			{
				var cell = Rows(list)[row].GetComponentsInChildren<KanaDataContainer>()[column];
				return (cell.Value.ToString(), cell.transform.Find("Kana").GetComponent<TMP_Text>().color.a);
			}

			Assert.Equal(KanaChartConstants.HiraganaChart.GetLength(0), list.RowCount);
			// わたし is known, not あ: faded.
			Assert.Equal(("あ", 0.2f), Cell(0, 0));
			Assert.Equal(("た", 1f), Cell(3, 0));
			Assert.Equal(ColorConstants.Instance.HiraganaColor, Rows(list)[9].transform.Find("Cell0/Romaji").GetComponent<TMP_Text>().color);
			Assert.Equal(("ゆ", 0.2f), Cell(7, 2));
			Assert.Equal(("", 0.2f), Cell(7, 1));

			chart.GetComponent<ReactiveBoolDataContainer>().SetValue(false);
			Assert.Equal(("コ", 1f), Cell(1, 4));
			Assert.Equal(("ピョ", 0.2f), Cell(27, 4));
			Object.DestroyImmediate(chart);
		}

		[Fact]
		public void TheNinjaKanaPoolTakesTheKnownKanaOfATypeTheCustomOnesOrAFallback()
		{
			using var data = new GameData().Start();
			var pool = ScriptableObject.CreateInstance<NinjaKanaPool>();
			var custom = ScriptableObject.CreateInstance<StringArrayReactiveVariable>();
			var generator = Node("NinjaKana");
			generator.SetActive(false);
			foreach (var (field, value) in new (string, object)[] { ("_wordSavedData", data.WordsSaved), ("_possibleKana", pool), ("_dictionary", data.Words),
				("_customKanaPool", custom) })
				SerializedFields.Set(generator.GetComponent<KanaPoolGenerator>() ?? generator.AddComponent<KanaPoolGenerator>(), field, value);
			var options = NinjaKanaOptions.Instance;
			options.KanaSelectionOption.Value = NinjaKanaOptions.KanaSelection.OnlyUnlocked;
			options.KanaTypeOption.Value = NinjaKanaOptions.KanaType.Hiragana;
			options.IncludeDigramsOption.Value = true;
			generator.SetActive(true);
			PlayerLoop.RunFrames(1);
			string[] Pool() => pool.Property.Value.OrderBy(k => k).ToArray();

			// Nothing known yet: five kana to play with.
			Assert.Equal(new[] { "く", "と", "な", "る", "ん" }.OrderBy(k => k), Pool());
			data.WordsSaved.UnlockWord("K00101", false);
			data.WordsSaved.UnlockWord("K00200", false);
			options.KanaTypeOption.Value = NinjaKanaOptions.KanaType.All;
			PlayerLoop.RunFrames(1);
			// Both types keep the long-vowel mark of コーヒー; katakana alone keeps the kana of its romaji table.
			Assert.Equal(new[] { "し", "た", "わ", "コ", "ヒ", "ー" }.OrderBy(k => k), Pool());
			options.KanaTypeOption.Value = NinjaKanaOptions.KanaType.Katakana;
			PlayerLoop.RunFrames(1);
			Assert.Equal(new[] { "コ", "ヒ" }, Pool());

			// Custom kana as they are, digrams too; without digrams the others keep single kana.
			custom.SetValue(new[] { "きゃ", "ゐ", "a" });
			options.KanaSelectionOption.Value = NinjaKanaOptions.KanaSelection.Custom;
			PlayerLoop.RunFrames(1);
			Assert.Equal(new[] { "a", "きゃ", "ゐ" }.OrderBy(k => k), Pool());
			options.KanaSelectionOption.Value = NinjaKanaOptions.KanaSelection.All;
			options.IncludeDigramsOption.Value = false;
			PlayerLoop.RunFrames(1);
			Assert.DoesNotContain(Pool(), k => k.Length > 1 || k == "ゐ");
			Assert.Contains("ピ", Pool());
			Object.DestroyImmediate(generator);
		}
	}
}
