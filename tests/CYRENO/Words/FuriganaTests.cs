using System.Linq;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class FuriganaTests
	{
		[Fact]
		public void FuriganaShowAlwaysNeverForWordsNotMasteredOrAsSetWordByWord()
		{
			using var scene = new WordsScene().Start();
			// 私 mastered, 行く not.
			scene.WriteLearningWords(Word("K00101", 40, (1, true), (3, true), (7, true), (15, true), (31, true)), Word("K00048", 3, (1, true)));
			scene.Reload(scene.Data.WordLessons[0], scene.Data.WordLessons[1]);
			var furigana = scene.Data.Furigana;
			var (watashi, iku) = (scene.Data.Words.Get("K00101"), scene.Data.Words.Get("K00048"));

			// The option's dropdown, and the page of 私: its example sentence (redrawn when the option
			// changes), its conjugations, and its own furigana toggle, shown in the custom mode only.
			var options = scene.Object("Options");
			var dropdown = options.AddComponent<TMPro.TMP_Dropdown>();
			dropdown.options = new[] { "Always", "Never", "Not mastered", "Custom" }.Select(o => new TMPro.TMP_Dropdown.OptionData(o)).ToList();
			Add<FuriganaOptionDropdown>(options, ("_saveData", furigana));
			var page = scene.Object("Word");
			page.AddComponent<DictionaryEntryDataContainer>().SetValue(watashi);
			var sentences = scene.Object("Sentences", page);
			var slot = scene.Object("Sentence", sentences);
			slot.AddComponent<ExempleSentenceDataContainer>();
			var sentence = slot.AddComponent<TMPro.TextMeshProUGUI>();
			Add<ExempleSentenceTextView>(slot, ("_dictionaries", scene.Data.Dictionaries), ("_furiganaSaveData", furigana));
			var setter = Add<ExempleSentencesFromEntryDataSetter>(sentences, ("_dataList", new[] { slot.GetComponent<ExempleSentenceDataContainer>() }),
				("_rerollContent", scene.Object("Reroll", sentences)), ("_exempleSentences", scene.Data.Sentences));
			SerializedFields.Set(sentences.AddComponent(typeof(FuriganaSaveDataHolder).Assembly.GetType("RefreshAfterFuriganaStatusChanged")), "_furiganaSaveData", furigana);
			var conjugations = scene.Object("Conjugations", page).AddComponent<ConjugationTableDataSetter>();
			var displayer = scene.Object("FuriganaOption", page);
			var toggle = scene.Object("Toggle", displayer);
			Add<SetFuriganaHideOptionForWordToggle>(toggle, ("_furiganaSaveData", furigana), ("_exempleSentence", setter), ("_conjugations", conjugations));
			Add<WordEntryFuriganaOptionDisplayer>(displayer, ("_furiganaSaveData", furigana), ("_content", toggle));
			options.SetActive(true);
			page.SetActive(true);
			PlayerLoop.RunFrames(2);
			bool Readings() => sentence.text.Contains("わたし");

			Assert.Equal((0, true, false), (furigana.OptionProperty.Value, Readings(), toggle.activeSelf));
			dropdown.value = 1;
			Assert.Equal((false, "<link=w:K00101>私</link>", "<link=w:K00048>行きます</link>"), (Readings(), watashi.GetText(), iku.GetText()));
			Assert.Equal(1, furigana.ReadData(scene.Slot).O);
			dropdown.value = 2;
			Assert.Equal((false, "<link=w:K00101>私</link>"), (Readings(), watashi.GetText()));
			Assert.Contains("<space=", iku.GetText());

			// Custom: each word shows its readings until its toggle hides them.
			dropdown.value = 3;
			page.SetActive(false);
			page.SetActive(true);
			Assert.Equal((true, true, false), (Readings(), toggle.activeSelf, toggle.GetComponent<Toggle>().isOn));
			toggle.GetComponent<Toggle>().isOn = true;
			Assert.Equal((false, "<link=w:K00101>私</link>"), (Readings(), watashi.GetText()));
			Assert.Contains("<space=", iku.GetText());
			Assert.Equal(new[] { "K00101" }, furigana.ReadData(scene.Slot).K);
			scene.Reload();
			Assert.Equal((3, false, true), (dropdown.value, furigana.ShouldHaveFurigana(watashi), furigana.ShouldHaveFurigana(iku)));

			// The formatter that strips the readings a text shows.
			var text = GameText.FromText(iku.Word.ToDisplayString(true) + "よ");
			SerializedFields.Set(text, "_formatters", new[] { (TextFormatter)ScriptableObject.CreateInstance(typeof(FuriganaSaveDataHolder).Assembly.GetType("RemoveFuriganasTextFormatter")) });
			Assert.Equal("行きますよ", text.ToString());
		}
	}
}
