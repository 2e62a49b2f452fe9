/*
 * Checks the formatters that turn inline tags such as <word=…>, <adjective=…>, <sentence=…> and
 * <japaneseText=…> into linked Japanese markup with a separate speaker link for the audio. It also
 * checks the formatter that marks text as an external website, and a title view that swaps a
 * localized label for a Japanese word once that word is unlocked. Each test starts a GameData
 * fixture, creates the game's ScriptableObjects and components in code, and writes their
 * serialized fields by reflection before they are used.
 */
using System;
using System.Reflection;
using Tools;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.CYRENO.Data
{
	public class TextFormatterTests
	{
		/// <summary>
		/// Builds a formatter of type T with the given dictionary in the named serialized field and
		/// a new AudioInTextFormatter in _audioFormatter, which the audio-link asserts below depend
		/// on.
		/// </summary>
		private static T Formatter<T>(GameData data, string field, object dictionary) where T : TextFormatter
		{
			var formatter = ScriptableObject.CreateInstance<T>();
			SerializedFields.Set(formatter, field, dictionary);
			SerializedFields.Set(formatter, "_audioFormatter", ScriptableObject.CreateInstance<AudioInTextFormatter>());
			return formatter;
		}

		[Fact]
		public void FormattersInsertWordsSentencesAndTextsWithTheirAudio()
		{
			using var data = new GameData().Start();
			// A known word key becomes a link holding the word and a space tag, followed by a
			// second link with the audio: prefix drawn as the Speaker sprite.
			string word = Formatter<InsertDictionaryWordTextFormatter>(data, "_dictionary", data.Words).Format("Go: <word=K00048>.");
			Assert.StartsWith("Go: <link=w:K00048>行<space=", word);
			Assert.Contains("<link=audio:w:K00048>  <sprite name=\"Speaker\"", word);

			var adjectives = Formatter<InsertConjugatedWordTextFormatter>(data, "_dictionary", data.ConjugatedAdjectives);
			// The two known keys are two endings (na and ka) of one adjective and both expand. The
			// unknown key nope is left in the output exactly as written, which the EndsWith check
			// confirms.
			string adjective = adjectives.Format("<adjective=K00111na> <adjective=K00111ka> <adjective=nope>");
			Assert.Contains("<link=a:K00111na>好<space", adjective);
			Assert.Contains("<link=audio:adjective:K00111ka>", adjective);
			Assert.EndsWith("<adjective=nope>", adjective);

			// A sentence expands to its words, each wrapped in nobr and a link, then a <br> and
			// its translation in the Meaning style.
			string sentence = Formatter<InsertExempleSentenceTextFormatter>(data, "_exempleSentences", data.Sentences).Format("<sentence=2>");
			Assert.StartsWith("<nobr><link=w:K00200>コーヒー</link></nobr>", sentence);
			Assert.Contains("<link=audio:sentence:2>", sentence);
			Assert.EndsWith("<br><style=Meaning>Coffee is delicious.</style>", sentence);

			string text = Formatter<InsertJapaneseTextFormatter>(data, "_japaneseTextDictionary", data.JapaneseTexts).Format("<japaneseText=Greeting>");
			Assert.Contains("<link=w:K00301>", text);
			Assert.Contains("<link=audio:japaneseText:Greeting>", text);

			// The website formatter takes no dictionary. It wraps the text in the Website style
			// and appends the localized Basic/ExternalWebsite text.
			var website = ScriptableObject.CreateInstance<ExternalWebsiteTextFormatter>();
			SerializedFields.Set(website, "_externalWebsiteText", new GameText("Basic/ExternalWebsite", data.Localization.Dictionary));
			Assert.Equal("<style=Website>Guide ( external website )</style>", website.Format("Guide"));
		}

		[Fact]
		public void LocalizedTextTurnsJapaneseOnceTheWordIsKnown()
		{
			using var data = new GameData().Start();
			var mapping = ScriptableObject.CreateInstance<LocalizationAndJapaneseWordMappingData>();
			// MappingData is a private nested type, so the single entry is created, filled and
			// packed into an array of that exact type by reflection, which is the shape _keys
			// holds.
			var entry = Activator.CreateInstance(typeof(LocalizationAndJapaneseWordMappingData).GetNestedType("MappingData", BindingFlags.NonPublic));
			entry.GetType().GetField("LocalizedKey").SetValue(entry, "Location/Tokyo");
			entry.GetType().GetField("JapaneseWordKey").SetValue(entry, "K00300");
			var keys = Array.CreateInstance(entry.GetType(), 1);
			keys.SetValue(entry, 0);
			SerializedFields.Set(mapping, "_keys", keys);
			SerializedFields.Set(mapping, "_localizationData", data.Localization.Dictionary);
			SerializedFields.Set(mapping, "_japaneseDictionary", data.Words);
			SerializedFields.Set(mapping, "_wordsSaveData", data.WordsSaved);
			// The asset's OnEnable runs once its fields are read, as when the engine loads it.
			typeof(LocalizationAndJapaneseWordMappingData).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mapping, null);

			// The object stays inactive while the text and view are added and filled, so the
			// view's activation code finds its fields already set.
			var go = new GameObject("Title");
			go.SetActive(false);
			var label = go.AddComponent<TextMeshProUGUI>();
			var view = go.AddComponent<LocalizerOrJapaneseWordTextView>();
			SerializedFields.Set(view, "_localizationKey", "Location/Tokyo");
			SerializedFields.Set(view, "_mappingData", mapping);
			SerializedFields.Set(view, "_wordSavedData", data.WordsSaved);
			go.SetActive(true);
			Assert.Equal("Tokyo", label.text);

			// The label follows a language change only after frames run. Unlocking the mapped word
			// then replaces the label with the Japanese word in the Town style, linked by its key.
			global::Localization.LanguageOptions.Instance.Language.Value = "fr";
			PlayerLoop.RunFrames(2);
			Assert.Equal("Préfecture de Tokyo", label.text);
			data.WordsSaved.UnlockWord("K00300", false);
			PlayerLoop.RunFrames(2);
			Assert.StartsWith("<style=Town><link=w:K00300>東<space", label.text);
			UnityEngine.Object.DestroyImmediate(go);
		}
	}
}
