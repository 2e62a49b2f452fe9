/*
 * Checks the kana and character screens. These are the recycled kana chart that fades kana missing
 * from known words, the ninja-kana pool built from options and known words, and a kana card with
 * its colour, strokes, sound, selection and composition. The last is the debug picker that steps
 * through kanji or kana and clears drawing pads. Each test builds its objects inactive, fills
 * their serialized fields, then activates them and runs frames so their setup code reads the
 * filled fields. Shared option singletons changed by a test are set back at its end.
 */
using System.Linq;
using Japanese;
using UILineDrawing;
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
			// K00101 and K00200 are unlocked; the kana of their readings count as known in the
			// chart.
			data.WordsSaved.UnlockWord("K00101", false);
			data.WordsSaved.UnlockWord("K00200", false);
			// The chart's bool container picks the script: true shows hiragana, and setting it
			// false later switches the cells to katakana.
			var chart = Node("KanaChart", null, typeof(ReactiveBoolDataContainer));
			chart.GetComponent<ReactiveBoolDataContainer>().SetValue(true);
			chart.SetActive(false);
			// Each recycled row gets five cells, each with a kana container, a known flag and two
			// coloured texts. The row setter fills the cells from one chart row, and the indicator
			// view fades the texts of unknown kana.
			var list = List(chart, row =>
			{
				var cells = Enumerable.Range(0, 5).Select(i =>
				{
					var cell = Node("Cell" + i, row, typeof(KanaDataContainer), typeof(ReactiveBoolDataContainer));
					var kana = Add<TextMeshProUGUI>(cell, "Kana").gameObject.AddComponent<GameColorApplier>();
					var romaji = Add<TextMeshProUGUI>(cell, "Romaji").gameObject.AddComponent<GameColorApplier>();
					Fill(cell.AddComponent<KanaChartElementKnownIndicatorView>(), ("_kanaColor", kana), ("_romanjiColor", romaji));
					return cell;
				}).ToArray();
				Fill(row.AddComponent<KanaChartRowDataSetter>(), ("_kanaDataContainers", cells.Select(c => c.GetComponent<KanaDataContainer>()).ToArray()),
					("_isKnownDataContainers", cells.Select(c => c.GetComponent<ReactiveBoolDataContainer>()).ToArray()));
			}, typeof(KanaChartListView));
			Fill(list.GetComponent<KanaChartListView>(), ("_wordSaveData", data.WordsSaved));
			chart.SetActive(true);
			PlayerLoop.RunFrames(1);
			(string, float) Cell(int row, int column)
			{
				var cell = Rows(list)[row].GetComponentsInChildren<KanaDataContainer>()[column];
				return (cell.Value.ToString(), cell.transform.Find("Kana").GetComponent<TMP_Text>().color.a);
			}

			// There is one list row per row of the hiragana chart table.
			Assert.Equal(KanaChartConstants.HiraganaChart.GetLength(0), list.RowCount);
			// わたし is known, not あ: faded.
			Assert.Equal(("あ", 0.2f), Cell(0, 0));
			Assert.Equal(("た", 1f), Cell(3, 0));
			Assert.Equal(ColorConstants.Instance.HiraganaColor, Rows(list)[9].transform.Find("Cell0/Romaji").GetComponent<TMP_Text>().color);
			Assert.Equal(("ゆ", 0.2f), Cell(7, 2));
			// An empty slot in the chart holds an empty kana and is faded like an unknown one.
			Assert.Equal(("", 0.2f), Cell(7, 1));

			chart.GetComponent<ReactiveBoolDataContainer>().SetValue(false);
			Assert.Equal(("コ", 1f), Cell(1, 4));
			// The row at index 27 holds digraphs such as ピョ; none of them is in a known word, so
			// they stay faded.
			Assert.Equal(("ピョ", 0.2f), Cell(27, 4));
			Object.DestroyImmediate(chart);
		}

		[Fact]
		public void TheNinjaKanaPoolTakesTheKnownKanaOfATypeTheCustomOnesOrAFallback()
		{
			using var data = new GameData().Start();
			var (pool, custom) = (Asset<NinjaKanaPool>(), Asset<StringArrayReactiveVariable>());
			var generator = Node("NinjaKana");
			generator.SetActive(false);
			// The generator writes its result into the pool asset's Property. It reads the word
			// save, the dictionary, the custom list and the shared NinjaKanaOptions.
			Fill(generator.AddComponent<KanaPoolGenerator>(), ("_wordSavedData", data.WordsSaved), ("_possibleKana", pool), ("_dictionary", data.Words), ("_customKanaPool", custom));
			var options = NinjaKanaOptions.Instance;
			options.KanaSelectionOption.Value = NinjaKanaOptions.KanaSelection.OnlyUnlocked;
			options.KanaTypeOption.Value = NinjaKanaOptions.KanaType.Hiragana;
			options.IncludeDigramsOption.Value = true;
			generator.SetActive(true);
			// The options are set before activation, so the first pool is built from OnlyUnlocked
			// hiragana with digrams.
			PlayerLoop.RunFrames(1);
			// Sorted so the checks do not depend on the order the generator produces.
			string[] Pool() => pool.Property.Value.OrderBy(k => k).ToArray();

			// Nothing known yet: five kana to play with.
			Assert.Equal(new[] { "く", "と", "な", "る", "ん" }.OrderBy(k => k), Pool());
			data.WordsSaved.UnlockWord("K00101", false);
			data.WordsSaved.UnlockWord("K00200", false);
			// The unlocks and the type change are both picked up after a single frame.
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
			// The Custom pool keeps even a non-kana entry such as a. The All pool without digrams
			// leaves out ゐ but does include katakana such as ピ.
			Assert.DoesNotContain(Pool(), k => k.Length > 1 || k == "ゐ");
			Assert.Contains("ピ", Pool());
			// The options as they were (they are shared by the game's screens).
			(options.KanaSelectionOption.Value, options.KanaTypeOption.Value, options.IncludeDigramsOption.Value) =
				(NinjaKanaOptions.KanaSelection.OnlyUnlocked, NinjaKanaOptions.KanaType.All, true);
			Object.DestroyImmediate(generator);
		}
	
		[Fact]
		public void AKanaCardShowsItsKanaColourStrokesAndCompositionPlaysItsSoundAndIsSelected()
		{
			using var data = new GameData().Start();
			// The views are children of the card root, which holds the character container, the
			// kana container and the AudioSource that the sound button plays through.
			var card = Node("Card", null, typeof(JapaneseCharacterDataContainer));
			card.SetActive(false);
			var kana = card.AddComponent<KanaDataContainer>();
			var source = card.AddComponent<AudioSource>();
			var selected = Asset<KanaReactiveVariable>();
			var view = Add<KanaView>(card, "Kana", ("_withColor", true));
			var plain = Add<TextMeshProUGUI>(card, "Plain");
			plain.gameObject.AddComponent<KanaTextColorApplier>();
			var strokes = Add<KanaStrokeCountView>(card, "Strokes");
			var select = Add<KanaSelectionButton>(card, "Select", ("_kana", selected));
			var effect = Node("Effect", card);
			Add<KanaSelectedEffectView>(card, "Selected", ("_kanaVariable", selected), ("_content", effect));
			// The sound button takes its kana from its own text with the markup removed, so
			// <b>か</b> plays the clip registered at Audio/Kana/ka.
			var sound = Add<TextMeshProUGUI>(card, "Sound", ("m_text", "<b>か</b>"));
			sound.gameObject.AddComponent<UnityEngine.UI.Button>();
			sound.gameObject.AddComponent<KanaSoundFromTextButton>();
			var romaji = Node("Romaji", card, typeof(KanaRomajiDisplayer));
			GameObject[] parts = { Node("Plus", card), Node("Equal", card) };
			var (full, first, second) = (Node("Full", card, typeof(KanaDataContainer)), Node("First", card, typeof(KanaDataContainer)), Node("Second", card, typeof(KanaDataContainer)));
			var dakuten = Add<TextMeshProUGUI>(card, "Dakuten");
			var composition = Node("Composition", card);
			Add<KanaCompositionView>(card, "CompositionView", ("_content", composition), ("_plus", parts[0]), ("_equal", parts[1]), ("_dakutenText", dakuten),
				("_fullKana", full.GetComponent<KanaDataContainer>()), ("_firstKana", first.GetComponent<KanaDataContainer>()), ("_secondKana", second.GetComponent<KanaDataContainer>()));
			card.SetActive(true);
			PlayerLoop.RunFrames(1);

			kana.SetValue(new Kana("カ"));
			// With _withColor, KanaView wraps the kana in a colour tag. The plain text's applier
			// uses the katakana colour from the shared constants.
			Assert.Equal(("<color=#597DCE>カ</color>", ColorConstants.Instance.KatakanaColor), (Text(view), plain.color));
			Assert.False(effect.activeSelf);
			// Selecting sets the shared kana variable. The selected effect shows only while that
			// variable equals the card's kana, so showing あ hides it again.
			Click(select);
			Assert.Equal((new Kana("カ"), true), (selected.Value, effect.activeSelf));
			kana.SetValue(new Kana("あ"));
			Assert.Equal((ColorConstants.Instance.HiraganaColor, "Strokes: 3", false), (plain.color, Text(strokes), effect.activeSelf));
			var clip = AudioClip.Create("ka", 4410, 1, 44100, false);
			// The kana audio cache is cleared before the click so the lookup loads this registered
			// clip rather than a cached one. It is cleared again afterwards.
			Resources.Register("Audio/Kana/ka", clip);
			KanaAudioUtils.ClearCache();
			Click(sound);
			Assert.Equal(clip, source.OneShots.Last());
			KanaAudioUtils.ClearCache();
			// The romaji displayer hides while the shared option is on; the option is set back
			// right after.
			GameOptions.Instance.HideRomajiIndicationsForKana.Value = true;
			Assert.False(romaji.activeSelf);
			GameOptions.Instance.HideRomajiIndicationsForKana.Value = false;

			// A digraph is its two kana, a voiced kana its base kana and the mark; a kanji has no composition.
			var character = card.GetComponent<JapaneseCharacterDataContainer>();
			character.SetValue(new Kana("きゃ"));
			Assert.Equal((true, "き", "ゃ", false), (parts[0].activeSelf, first.GetComponent<KanaDataContainer>().Value.ToString(),
				second.GetComponent<KanaDataContainer>().Value.ToString(), dakuten.gameObject.activeSelf));
			character.SetValue(new Kana("ぱ"));
			// For ぱ the first kana is は and the mark ゜ is shown in the dakuten text, with no
			// second kana.
			Assert.Equal(("は", "゜", false), (first.GetComponent<KanaDataContainer>().Value.ToString(), Text(dakuten), second.activeSelf));
			character.SetValue(new Kana("ん"));
			// ん keeps the composition visible but hides the equal sign.
			Assert.Equal((true, false), (composition.activeSelf, parts[1].activeSelf));
			character.SetValue(new Kanji('町'));
			Assert.False(composition.activeSelf);
			Object.DestroyImmediate(card);
		}

		[Fact]
		public void TheDebugPickerStepsThroughTheKanaOrKanjiAndTheDrawingPadsClearOnANewCharacter()
		{
			using var data = new GameData().Start();
			// The last pick of the player, kept in the options.
			LocalPrefs.Instance.SetInt("calligraphyCharacter", 2);
			// The bool container is the shown state that the Hidden clearer watches.
			var picker = Node("Picker", null, typeof(JapaneseCharacterDataContainer), typeof(ReactiveBoolDataContainer));
			picker.SetActive(false);
			// The first three toggles pick the script for the dropdown; the fourth turns control
			// points on.
			var toggles = new[] { "Hiragana", "Kanji", "Katakana", "ControlPoints" }.Select(n => Node(n, picker).AddComponent<UnityEngine.UI.Toggle>()).ToArray();
			toggles[3].gameObject.AddComponent<GraphicCharacterControlPointsToggle>();
			var dropdown = Node("Dropdown", picker).AddComponent<UnityEngine.UI.Dropdown>();
			Fill(dropdown.gameObject.AddComponent<GraphicsCharactersDebugDropdownView>(), ("_dictionary", data.WordTable), ("_hiraganaToggle", toggles[0]),
				("_kanjiToggle", toggles[1]), ("_katakanaToggle", toggles[2]));
			var next = Add<GraphicsCharacterDebugNavigationButton>(picker, "Next", ("_dropdown", dropdown), ("_isNext", true));
			var previous = Add<GraphicsCharacterDebugNavigationButton>(picker, "Previous", ("_dropdown", dropdown));
			// The drawing pads: one cleared on a new character, one when the character is hidden.
			var pads = new[] { typeof(global::JapaneseCalligraphy.ClearLineDrawerOnCharacterSelection), typeof(global::JapaneseCalligraphy.ClearLineDrawerOnCharacterHidden) }
				.Select(clearer =>
				{
					// Each pad reuses the drawing area from the line-drawing tests and adds a
					// UILineDrawer and its clearer. Only the Hidden clearer gets the picker's
					// shown flag.
					var (root, area, drawer) = Tests.UILineDrawing.UILineDrawingTests.DrawingArea();
					root.transform.SetParent(picker.transform, false);
					drawer.AddComponent<UILineDrawer>();
					var component = drawer.AddComponent(clearer);
					if (clearer.Name.EndsWith("Hidden"))
						Fill(component, ("_boolReactiveData", picker.GetComponent<ReactiveBoolDataContainer>()));
					drawer.SetActive(true);
					return (Pool: drawer.GetComponent<UILineRendererPoolHandler>(), Area: area);
				}).ToArray();
			// Fresh gives the calligraphy displayer whose control points the fourth toggle turns
			// on; they are turned off again at the end.
			var drawing = Tests.JapaneseCalligraphy.CalligraphyDrawer.Fresh();
			picker.GetComponent<ReactiveBoolDataContainer>().SetValue(true);
			picker.SetActive(true);
			PlayerLoop.RunFrames(1);
			var character = picker.GetComponent<JapaneseCharacterDataContainer>();
			int Lines(int pad) => pads[pad].Area.GetComponentsInChildren<UILineRenderer>().Length;

			// The kanji of the table's common words (私行町好区), from the third.
			Assert.Equal(new Kanji('町'), character.Value);
			// One line is taken from each pool. Moving to the next character clears only the
			// selection pad, and the hidden pad is cleared once the shown flag turns false.
			pads[0].Pool.Get();
			pads[1].Pool.Get();
			Click(next);
			Assert.Equal((new Kanji('好'), 0, 1), (character.Value, Lines(0), Lines(1)));
			// Four steps back from 好 wrap around the list: 町, 行, 私, then 区, the last one.
			foreach (var _ in Enumerable.Range(0, 4))
				Click(previous);
			Assert.Equal(new Kanji('区'), character.Value);
			picker.GetComponent<ReactiveBoolDataContainer>().SetValue(false);
			Assert.Equal(0, Lines(1));

			// The hiragana of the chart, the mode kept for the next start.
			toggles[0].isOn = true;
			Click(next);
			Assert.Equal(new Kana("か"), character.Value);
			// The hiragana toggle stores mode 0 under kanjiCalligraphyMode, read here through a
			// new IntOption whose default is 2.
			Assert.Equal(0, new IntOption("kanjiCalligraphyMode", 2).Value);
			toggles[3].isOn = true;
			Assert.True(Tests.JapaneseCalligraphy.CalligraphyDrawer.Displayer(0).ControlPointsEnabled.Value);
			drawing.ShowControlPoints(false);
			Object.DestroyImmediate(picker);
		}
	}
}
