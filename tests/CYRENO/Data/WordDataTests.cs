/*
 * Checks the word tables that the GameData fixture loads. This covers lookups by key, lesson and
 * prefecture, and conjugated entries reached through a key with a form suffix plus a type letter.
 * It also covers grammar formations unlocked by known words, kanji, readings and radicals, and
 * meanings that follow the chosen language. Many asserts pin the counts and row order of the
 * fixture's tables, so they change whenever those tables change.
 */
using System.Linq;
using Japanese;
using UnityEngine;
using Xunit;

namespace Tests.CYRENO.Data
{
	public class WordDataTests
	{
		[Fact]
		public void WordDictionariesFindWordsNamesAndConjugatedForms()
		{
			using var data = new GameData().Start();
			// The fixture's dictionaries are the very instance that the singleton container hands
			// to game code.
			Assert.Same(data.Dictionaries, JapaneseWordsDictionariesSingletonContainer.Instance.Data);
			var go = data.Words.Get("K00048");
			Assert.Equal(("行きます", "行く", "いきます"), (go.Word.Word, go.DictionaryFormWord.Word, go.Reading));
			Assert.Equal("です", data.Words.Get("K00001").Word.Word);
			// A lesson lists its words in table order, not key order: K00135 comes before K00048.
			Assert.Equal(new[] { "K00135", "K00048", "K00076", "K00301" }, data.Words.GetWordsFromLesson("p1g2").Select(e => e.Key).ToArray());
			Assert.Equal(7, data.Words.GetWordsKeysFromLessons(new[] { "p1g1", "p2g2" }).Count);
			Assert.Equal(12, data.Words.GetUnlockableWordCount());
			Assert.Equal(9, data.Words.GetWordsUpToPrefecture(1, 2, true).Length);

			// A conjugated key is the word key plus the form tag (K00048 + bv), and the letter
			// picks the kind of entry. The result is the same object that the word's conjugable
			// entry returns for that tag.
			var polite = (ConjugatedEntry)data.Dictionaries.Get("K00048bv", 'v');
			Assert.Same(go.ConjugableEntry.GetConjugatedWord("bv"), polite);
			Assert.Equal(("行きます", "行[い]きます", "K00048", "行く"), (polite.Word, polite.Furigana, polite.WordDictionaryKey, polite.DictionaryForm.Word));
			Assert.Equal("好きな", data.Dictionaries.Get("K00111na", 'a').Word);
			Assert.Equal("キノコ", data.Dictionaries.Get("Kinoko", 'n').Word);
			Assert.Same(data.Words.Get("K00101"), data.Dictionaries.GetDictionaryEntry("K00101"));
			// Both an unknown letter and a letter that does not match the kind of entry K00101 has
			// give null, not an exception.
			Assert.Null(data.Dictionaries.Get("K00101", 'x'));
			Assert.Null(data.Dictionaries.Get("K00101", 'v'));

			// Marked dirty, the dictionaries are read again from their tables.
			data.Words.MarkAsDirty();
			// After the reload a lookup returns a new entry object, while the lesson's order read
			// from the tables stays the same.
			Assert.NotSame(go, data.Words.Get("K00048"));
			Assert.Equal(new[] { "K00135", "K00048", "K00076", "K00301" }, data.Words.GetWordsFromLesson("p1g2").Select(e => e.Key).ToArray());
		}

		[Fact]
		public void TablesLoadIntoTheirEntries()
		{
			using var data = new GameData().Start();
			var go = data.Verbs.Get("K00048");
			// The verb entry carries the fixture's Verb type asset and the godan category. Its
			// form dictionary is keyed by the form objects found through FormsByTag, not by tag
			// strings.
			Assert.Equal((data.Verb, "godan"), (go.Type, go.Category.Name));
			Assert.Equal("行[い]って", go.ConjugatedFormsDict[data.FormsByTag["kv"]].Furigana);
			Assert.Equal(11, go.ConjugatedFormsDict.Count);
			var desu = data.Verbs.Get("K00001");
			// です has its own type with a bv and a dvc form but no fv form, so its form dictionary
			// is smaller than the godan verb's.
			Assert.Equal((data.Desu, "です", "じゃない"), (desu.Type, desu.ConjugatedFormsDict[data.FormsByTag["bv"]].Word, desu.ConjugatedFormsDict[data.FormsByTag["dvc"]].Word));
			Assert.False(desu.ConjugatedFormsDict.ContainsKey(data.FormsByTag["fv"]));
			var suki = data.Adjectives.Get("K00111");
			Assert.Equal((data.NaAdjective, "好[す]きな"), (suki.Type, suki.ConjugatedFormsDict[data.FormsByTag["na"]].Furigana));
			var oishii = data.Adjectives.Get("K00191");
			Assert.Equal((data.IAdjective, "おいしくて", 10), (oishii.Type, oishii.ConjugatedFormsDict[data.FormsByTag["ka"]].Word, oishii.ConjugatedFormsDict.Count));

			var greeting = (JapaneseTextEntry)data.JapaneseTexts.GetText("Greeting");
			// The Greeting text has audio file 1 and gives its sentence as plain Japanese. The
			// Coffee text's markup links the noun Kinoko with the n: prefix and reports no audio.
			Assert.Equal(("1", "私は町田です。"), (greeting.AudioFileName, greeting.GetJapaneseSentence().ToString()));
			Assert.Contains("<link=n:Kinoko>", data.JapaneseTexts.GetText("Coffee").GetText());
			Assert.False(data.JapaneseTexts.GetText("Coffee").HasAudio());

			var wa = data.Words.Get("K00004");
			var formation = data.Grammar.Get<GrammarFormation>("G2");
			// A formation names one main word and a list of other words. G2 needs K00135 and
			// K00048, and unlocking it through K00135 gives exactly one formation.
			Assert.Equal(("Place + に + 行きます", "K00135", "K00048"), (formation.Formation, formation.WordKey, string.Join(",", formation.OtherWordKeys)));
			Assert.Single(data.Grammar.GetUnlockedFormations(data.Words.Get("K00135")));
			// G1 also needs おいしい, of another lesson, to be known.
			Assert.Empty(data.Grammar.GetUnlockedFormations(wa));
			data.WordsSaved.UnlockWord("K00191", false);
			Assert.Single(data.Grammar.GetUnlockedFormations(wa));
			// A word that is in no formation gives null, while a word whose formations are all
			// still locked gives an empty list.
			Assert.Null(data.Grammar.GetUnlockedFormations(data.Words.Get("K00200")));

			var town = data.Kanjidex.Get('町');
			// SimilarKanjis is a char array and Radicals a sequence of strings, so both are joined
			// into strings before comparing.
			Assert.Equal((4, 7, "1", "N4", "town", "田", "田"), (town.Index, town.Stroke, town.SchoolGrade, town.JLPT, town.Meaning, new string(town.SimilarKanjis), string.Concat(town.Radicals)));
			Assert.Equal(new[] { "女", "子" }, data.Kanjidex.Get('好').Radicals);
			// Only the order of the frequencies is pinned, not their values.
			Assert.True(data.Kanjidex.Get('行').FrequencyInt > data.Kanjidex.Get('京').FrequencyInt);
			var ku = data.KanjiReadings.Get("5");
			// Readings are looked up by a string id; the reading with id 1 is of the Special type.
			Assert.Equal(('区', "ク", "ku", KanjiReadingType.On), (ku.Kanji, ku.Reading, ku.Romanji, ku.Type));
			Assert.Equal(KanjiReadingType.Special, data.KanjiReadings.Get("1").Type);
			var step = data.Radicals.Get("彳");
			Assert.Equal((3, "step", "ぎょうにんべん", "gyouninben"), (step.Stroke, step.Meaning, step.Japanese, step.JapaneseRomaji));

			// Unlocking a word unlocks the kanji of its readings.
			data.WordsSaved.UnlockWord("K00301", false);
			// Exactly 町 and 田 are added, in that order, from the readings of K00301.
			Assert.Equal(new[] { '町', '田' }, data.WordsSaved.KanjiUnlockedReactiveCollection.ToArray());
		}
	
		[Fact]
		public void WordRowsBorrowFromTheirEquivalentAndFallBackToEnglish()
		{
			using var data = new GameData().Start();
			var kana = data.Words.Get("K00005");
			// K00005 is a kana row based on an equivalent word. It takes its meaning and audio key
			// from K00101 but has no kanji readings of its own.
			Assert.Equal(("わたし", "I", "K00101", true), (kana.Word.Word, kana.Meaning, kana.AudioKey, kana.IsBasedOnEquivalentWord));
			Assert.Equal(new[] { "1" }, data.Words.Get("K00101").KanjiReadings);
			Assert.Equal(new[] { "6", "7" }, data.Words.Get("K00300").KanjiReadings);
			Assert.Empty(kana.KanjiReadings);
			Assert.True(data.Words.Get("K00001").IsGrammar && !data.Words.Get("K00101").IsGrammar);
			Assert.Equal("Geography", data.Words.Get("K00076").Tags.Single().Key);
			// GetMeaning appends the word's note after a <br>, while Meaning holds only the
			// meaning itself.
			Assert.Contains("<br>The particle は is read \"wa\".", data.Words.Get("K00004").GetMeaning());
			Assert.DoesNotContain("wa", data.Words.Get("K00004").Meaning);

			// Three frames are run after the language change before the meanings are read. The
			// borrowing row K00005 then shows the same French meaning as K00101.
			global::Localization.LanguageOptions.Instance.Language.Value = "fr";
			PlayerLoop.RunFrames(3);
			Assert.Equal(("je", "Tokyo", "je"), (data.Words.Get("K00101").Meaning, data.Words.Get("K00300").Meaning, data.Words.Get("K00005").Meaning));
		}
	}
}
