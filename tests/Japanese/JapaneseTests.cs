/*
 * Checks the Japanese text helpers: kana lookup tables, furigana parsing and formatting, the fake
 * reading generator, and the player that pronounces a selected kana. The fake-reading tests seed
 * Unity's Random first so their picks repeat from run to run.
 */
using System.Collections.Generic;
using System.Linq;
using Japanese;
using UnityEngine;
using Xunit;

namespace Tests.Japanese
{
	public class JapaneseTests
	{
		[Fact]
		public void KanaTablesGiveLookAlikesAndDakuten()
		{
			// The base kana of the voiced が is the unvoiced か.
			Assert.Equal('か', JapaneseConstants.GetBaseKana('が'));
			// Look-alikes leave small kana out unless asked for.
			var resembling = JapaneseConstants.GetRessemblingKana('つ');
			Assert.Contains('づ', resembling);
			Assert.DoesNotContain('っ', resembling);
			// Passing true for both optional flags also yields the small っ.
			Assert.Contains('っ', JapaneseConstants.GetRessemblingKana('つ', true, true));
		}

		[Fact]
		public void FuriganaTextGivesItsWordReadingAndSplit()
		{
			// ExtractWord drops each bracketed reading and keeps the written word.
			Assert.Equal("食べる", FuriganaUtils.ExtractWord("食[た]べる"));
			// GetReading puts each bracket reading in place of its kanji: 食[た]べる gives たべる. With
			// null furigana it returns the word itself.
			Assert.Equal("たべる", FuriganaUtils.GetReading("食べる", "食[た]べる"));
			Assert.Equal("食べる", FuriganaUtils.GetReading("食べる", null));
			// A katakana word reads its bracket readings in katakana.
			Assert.Equal("ニホンジン", FuriganaUtils.ExtractReading("日本[にほん]ジン"));
			// Each kanji is paired with its own bracket reading, in order.
			Assert.Equal(new List<(string, string)> { ("勉", "べん"), ("強", "きょう") }, FuriganaUtils.SplitIntoReadings("勉[べん]強[きょう]"));
		}

		[Fact]
		public void FuriganaIsRaisedOverItsKanjiOrHidden()
		{
			// Brackets are turned into size and voffset rich-text tags around the reading, so no
			// "[" is left.
			var formatted = FuriganaUtils.FormatAllFurigana("食[た]べる");
			Assert.Contains("<size=", formatted);
			Assert.Contains("<voffset=", formatted);
			Assert.Contains("た", formatted);
			Assert.DoesNotContain("[", formatted);
			// HideFormattedFurigana removes the readings but keeps the closing tags, so the test
			// strips those and trims before comparing.
			Assert.Equal("食べる", FuriganaUtils.HideFormattedFurigana(formatted).Replace("</size>", "").Replace("</voffset>", "").Trim());
			// With false the reading is dropped, along with the space after the bracket, leaving
			// the plain word.
			Assert.Equal("食べる", FuriganaUtils.FormatAllFurigana("食[た] べる", false));
		}

		[Fact]
		public void JapaneseWordKeepsTheAnnotatedStemOfItsInfinitive()
		{
			// The conjugated 食べます takes the annotated stem 食[た] from the infinitive's furigana.
			// Its reading becomes たべます.
			var word = FuriganaUtils.GetJapaneseWord("食べます", "食[た]べる", "食べる");
			Assert.Equal("食べます", word.Word);
			Assert.Equal("食[た]べます", word.Furigana);
			Assert.Equal("たべます", word.Reading);

			// With empty furigana the word itself is used as its furigana.
			var plain = FuriganaUtils.GetJapaneseWord("ある", "", "ある");
			Assert.Equal("ある", plain.Furigana);
		}

		[Fact]
		public void FakeReadingsAreDistinctWrongAndOfTheSameScript()
		{
			Random.InitState(12);
			var fakes = FakeReadingGenerator.GetSimilarFakeReadings("日本[にほん]", "にほん", 3);
			// Three fakes are asked for; they must differ from each other and from the real
			// reading, and use hiragana only, like the source.
			Assert.Equal(3, fakes.Count);
			Assert.Equal(3, fakes.Distinct().Count());
			Assert.DoesNotContain("にほん", fakes);
			Assert.All(fakes, f => Assert.All(f, c => Assert.True(c.IsHiragana())));

			// Passing true as the last argument adds the real reading at the end, and it counts
			// toward the 4 asked for.
			var withReal = FakeReadingGenerator.GetSimilarFakeReadings("勉[べん]強[きょう]", "べんきょう", 4, null, true);
			Assert.Equal(4, withReal.Count);
			Assert.Equal("べんきょう", withReal.Last());
			Assert.Equal(4, withReal.Distinct().Count());
		}

		[Fact]
		public void FakeReadingsOnlyUseUnlockedKanaOfTheWordsScript()
		{
			Random.InitState(3);
			var unlocked = new HashSet<char>("かきくけこアイ");
			// Only the unlocked hiragana か, き, く, け and こ may be used; the katakana ア and イ are
			// unlocked but not of the word's script.
			var fakes = FakeReadingGenerator.GetSimilarFakeReadings("木[き]", "き", 2, unlocked);
			Assert.Equal(2, fakes.Count);
			Assert.All(fakes, f => Assert.All(f, c => Assert.Contains(c, "かきくけこ")));
			Assert.DoesNotContain("き", fakes);

			// With too few unlocked kana for the asked count, the readings that can be made come back.
			var few = System.Threading.Tasks.Task.Run(() => FakeReadingGenerator.GetSimilarFakeReadings("木[き]", "き", 3, new HashSet<char>("かき")));
			Assert.True(few.Wait(5000));
			Assert.Equal(new[] { "か" }, few.Result);
		}

		[Fact]
		public void SelectedKanaIsPronouncedAndKanjiIsNot()
		{
			var clip = AudioClip.Create("ka", 4410, 1, 44100, false);
			// The clip is registered under the kana's Resources path; it is the only clip
			// registered in this test.
			Resources.Register("Audio/Kana/ka", clip);
			var go = new GameObject("Character");
			var container = go.AddComponent<JapaneseCharacterDataContainer>();
			var source = go.AddComponent<AudioSource>();
			go.AddComponent<JapaneseCharacterAudioPlayer>();
			PlayerLoop.RunFrames(1);

			container.SetValue(new Kana("か"));
			// Two frames run before each check on played sounds.
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { clip }, source.OneShots);

			// A kanji selection plays nothing, so OneShots keeps its single clip.
			container.SetValue(new Kanji('火'));
			PlayerLoop.RunFrames(2);
			Assert.Single(source.OneShots);

			// Two changes in one frame play only the last one.
			container.SetValue(new Kana("き"));
			container.SetValue(new Kana("カ"));
			PlayerLoop.RunFrames(2);
			// Only カ is played, and it resolves to the same ka clip as か.
			Assert.Equal(new[] { clip, clip }, source.OneShots);

			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
