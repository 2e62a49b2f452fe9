/*
 * Checks the example sentence data and its views against the game data loaded by GameData. It
 * covers sentence lookup, which sentences a word shows as words and lessons unlock, and reloading
 * of meanings when the language changes. It also covers the entry view that fills sentence slots,
 * offers a reroll and plays a sentence's audio clip.
 */
using System.Collections.Generic;
using System.Linq;
using Localization;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;

namespace Tests.CYRENO.Data
{
	public class ExempleSentencesTests
	{
		private static string[] Keys(IEnumerable<ExempleSentence> sentences) => sentences.Select(s => s.Key).ToArray();

		[Fact]
		public void SentencesLoadAtStartAndFollowTheLanguage()
		{
			using var data = new GameData().Start();
			Assert.Equal("I go to Tokyo.", data.Sentences.Get("1").Meaning);
			Assert.Equal("I went to Machida! (casual, contracted)", data.Sentences.Get("4").Meaning);
			Assert.Equal("1", data.Sentences.GetMainExempleSentence("K00048").Key);
			// Sentence 4 waits for its lesson; the main sentence of a word unlocked by default is always shown.
			Assert.Equal(new[] { "1" }, Keys(data.Sentences.GetExempleSentences("K00048")));
			Assert.Empty(Keys(data.Sentences.GetExempleSentences("K00301")));
			// Passing false also returns sentence 4, which is still locked behind its lesson.
			Assert.Equal(new[] { "4" }, Keys(data.Sentences.GetExempleSentences("K00301", false)));
			// Passing a conjugated verb as the third argument still yields sentence 1 for its
			// word.
			Assert.Equal(new[] { "1" }, Keys(data.Sentences.GetExempleSentences("K00048", false, data.ConjugatedVerbs.Get("K00048bv"))));
			// A word with no sentences at all returns null rather than an empty list.
			Assert.Null(data.Sentences.GetExempleSentences("K01051"));

			// After the switch to "fr", three frames pass before French meanings are read back for
			// sentences, words, kanji, radicals and conjugated verbs alike.
			LanguageOptions.Instance.Language.Value = "fr";
			PlayerLoop.RunFrames(3);
			Assert.Equal("Je vais à Tokyo.", data.Sentences.Get("1").Meaning);
			Assert.Equal("Je suis allé à Machida ! (familier, contracté)", data.Sentences.Get("4").Meaning);
			Assert.Equal("aller", data.Words.Get("K00048").Meaning);
			Assert.Equal("aller", data.Kanjidex.Get('行').Meaning);
			Assert.Equal("pas", data.Radicals.Get("彳").Meaning);
			Assert.Equal("aller", data.ConjugatedVerbs.Get("K00048bv").Definition);
		}

		[Fact]
		public void EntryViewsFillTheirSlotsRerollAndPlayTheSentence()
		{
			using var data = new GameData().Start();
			var entry = new GameObject("Entry").AddComponent<DictionaryEntryDataContainer>();
			var reroll = new GameObject("Reroll");
			var setterObject = new GameObject("Sentences");
			setterObject.transform.SetParent(entry.transform);
			// The setter's object stays inactive until all of the setter's fields are set below.
			setterObject.SetActive(false);
			var slot = new GameObject("Slot").AddComponent<ExempleSentenceDataContainer>();
			slot.transform.SetParent(setterObject.transform);
			slot.gameObject.AddComponent<AudioSource>();
			// Creates a child of the slot with a TextMeshProUGUI and then the requested component.
			T Child<T>(string name) where T : Component
			{
				var go = new GameObject(name);
				go.transform.SetParent(slot.transform);
				go.AddComponent<TextMeshProUGUI>();
				return go.AddComponent<T>();
			}
			var text = Child<ExempleSentenceTextView>("Text");
			SerializedFields.Set(text, "_isRelatedToWord", true);
			SerializedFields.Set(text, "_dictionaries", data.Dictionaries);
			SerializedFields.Set(text, "_furiganaSaveData", data.Furigana);
			var meaning = Child<ExempleSentenceMeaningTextView>("Meaning");
			var audio = Child<Button>("Audio").gameObject.AddComponent<ExempleSentenceAudioButton>();
			var setter = setterObject.AddComponent<ExempleSentencesFromEntryDataSetter>();
			SerializedFields.Set(setter, "_dataList", new[] { slot });
			SerializedFields.Set(setter, "_rerollContent", reroll);
			SerializedFields.Set(setter, "_exempleSentences", data.Sentences);
			setterObject.SetActive(true);
			PlayerLoop.RunFrames(1);

			// は is in sentences 1 and 2, shown once their main words are known (3 waits for its lesson):
			// one slot, so the reroll shows.
			data.WordsSaved.UnlockWord("K00048", false);
			data.WordsSaved.UnlockWord("K00191", false);
			entry.SetValue(data.Words.Get("K00004"));
			PlayerLoop.RunFrames(2);
			// One slot with two candidate sentences, so the reroll content is shown.
			Assert.True(reroll.activeSelf);
			Assert.Equal("I go to Tokyo.", meaning.GetComponent<TMP_Text>().text);
			Assert.Contains("<style=WordElement><link=w:K00004>は</link></style>", text.GetComponent<TMP_Text>().text);
			var shown = new HashSet<string> { slot.Value.Key };
			// Rerolls up to 30 times until both sentences have appeared; the bound ends the loop
			// even if Randomize keeps picking the same one.
			for (int i = 0; i < 30 && shown.Count < 2; i++)
			{
				setter.Randomize();
				shown.Add(slot.Value.Key);
			}
			Assert.Equal(new[] { "1", "2" }, shown.OrderBy(k => k).ToArray());
			// The meaning view follows whichever sentence the last reroll left in the slot.
			Assert.Equal(slot.Value.Meaning, meaning.GetComponent<TMP_Text>().text);

			var clip = AudioClip.Create("sentence", 4410, 1, 44100, false);
			// The clip is registered at an address built from the slot's sentence key, so pressing
			// the audio button should play exactly that clip.
			Addressables.Register("Audio/Sentences/" + slot.Value.Key, clip);
			audio.GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			var source = slot.GetComponent<AudioSource>();
			// Expects exactly one one-shot play, of that clip.
			Assert.Equal(new[] { clip }, source.OneShots);

			// An entry without sentences clears the slot and hides the list.
			entry.SetValue(data.Words.Get("K01051"));
			PlayerLoop.RunFrames(1);
			Assert.False(setterObject.activeSelf);
			Assert.Null(slot.Value);
			Object.DestroyImmediate(entry.gameObject);
			Object.DestroyImmediate(reroll);
		}
	
		[Fact]
		public void SentencesUnlockWithTheirWordOrLesson()
		{
			using var data = new GameData().Start();
			// Nothing is unlocked at start. The two overloads with numbers return sets that differ
			// by their arguments.
			Assert.Empty(data.Sentences.GetUnlockedExempleSentences());
			Assert.Equal(new[] { "1", "4" }, Keys(data.Sentences.GetUnlockedExempleSentences(1, 2)));
			Assert.Equal(new[] { "1", "2", "3", "4" }, Keys(data.Sentences.GetUnlockedExempleSentences(2, 1)));
			data.WordsSaved.UnlockWord("K00048", false);
			data.LessonsSaved.CompleteLesson(data.WordLessons[2], false);
			// Unlocking K00048 frees sentence 1, and completing lesson 2 frees sentence 3.
			Assert.Equal(new[] { "1", "3" }, Keys(data.Sentences.GetUnlockedExempleSentences()));
			Assert.Equal(new[] { "3" }, Keys(data.Sentences.GetExempleSentences("K00111")));
			// K00111 appears in sentence 3 but has no main sentence.
			Assert.Null(data.Sentences.GetMainExempleSentence("K00111"));
			// An unknown sentence key gives null.
			Assert.Null(data.Sentences.Get("5"));
		}
	}
}
