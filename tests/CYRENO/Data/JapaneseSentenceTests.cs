/*
 * Checks how JapaneseSentence parses block strings (blocks separated by |, keys between ~) into
 * plain text, readings, dictionary keys and TextMesh Pro display markup. It also checks the block
 * integrity test that is run against the dictionaries. The sentences come from the loaded game
 * data, and their source strings are quoted above each case.
 */
using System.Linq;
using Xunit;

namespace Tests.CYRENO.Data
{
	public class JapaneseSentenceTests
	{
		[Fact]
		public void BlockStringsParseIntoDisplayTextReadingAndKeys()
		{
			using var data = new GameData().Start();
			// 私~w:K00101~|は~w:K00004~|東京~w:K00300~|に~w:K00135~|行きます~v:K00048bv~*K00048*|。
			var sentence = data.Sentences.Get("1").Sentence;
			Assert.Equal("私は東京に行きます。", sentence.ToString());
			Assert.Equal("わたしはとうきょうにいきます。", sentence.ToReadingOnlyString(data.Dictionaries));
			Assert.Equal(new[] { "K00101", "K00004", "K00300", "K00135", "K00048" }, sentence.ExtractDictionaryEntryKeys().ToArray());
			// Six blocks, of which the final 。 cannot be moved, leaving 5.
			Assert.Equal(5, sentence.MoveableBlockCount);
			// Passing word K00048 styles its verb block as the word element and drops the town
			// style.
			string display = sentence.ToDisplayString(data.Dictionaries, false, data.Words.Get("K00048"));
			Assert.Contains("<nobr><link=w:K00101>私</link></nobr>", display);
			Assert.DoesNotContain("<style=Town>", display);
			Assert.Contains("<style=Town><link=w:K00300>東京</link></style>", sentence.ToDisplayString(data.Dictionaries, false));
			Assert.Contains("<style=WordElement><link=v:K00048bv>行きます</link></style>", display);
			Assert.EndsWith("</size>。", display);
			// Furigana turned on adds each reading in a 45% size tag.
			Assert.Contains("<size=45%>わたし</size>", sentence.ToDisplayString(data.Dictionaries, data.Furigana));
			Assert.DoesNotContain("<link", sentence.ToDisplayString(data.Dictionaries, false, withLinks: false));

			// $私~w:K00101~|$は~w:K00004~|コーヒー~w:K00200~|が|好き~a:K00111z~*K00111*|です~w:K00001~|。
			var fixedBlocks = data.Sentences.Get("3").Sentence;
			// The two $ blocks and the final 。 are fixed, so 7 blocks minus 3 gives 4 moveable
			// ones.
			Assert.Equal(new[] { true, true, false, false, false, false, true }, fixedBlocks.GetBlocks().Select(b => b.IsFixed()).ToArray());
			Assert.Equal(4, fixedBlocks.MoveableBlockCount);
			// Passing false leaves out the fixed blocks' keys; が has no key, which leaves three.
			Assert.Equal(new[] { "K00200", "K00111", "K00001" }, fixedBlocks.ExtractDictionaryEntryKeys(false).ToArray());
			Assert.DoesNotContain("$", fixedBlocks.WithoutFixedBlocks().OriginalString);
			// A block without a key gets a link id made of hex digits and dashes.
			Assert.Matches("<link=[0-9a-f-]+>が</link>", fixedBlocks.ToDisplayString(data.Dictionaries, false));

			// 町田~w:K00301~|に~w:K00135~|{0}行[い]っ|{1}た|`よ|！|*町~w:K00076~
			var groups = data.Sentences.Get("4").Sentence;
			// Blocks: 0 町田, 1 に, 2 行っ in group 0, 3 た in group 1, 4 the muted よ, 5 ！, and 6 the
			// parasite 町.
			var blocks = groups.GetBlocks();
			Assert.Equal("町田に行ったよ！", groups.ToString(data.Dictionaries));
			Assert.True(blocks.Last().IsParasite());
			Assert.Equal(new[] { 0 }, blocks[2].GetGroupIndexes());
			Assert.True(blocks[3].IsPartOfMultipleEntry && !blocks[3].IsRelatedToWordKey("K00048") && !blocks[3].HasPresetKey());
			Assert.True(blocks[4].IsMuteBlock());
			Assert.Contains("<size=45%>い</size>", blocks[2].ToDisplayString(data.Dictionaries, true));
			Assert.Equal("町", groups.FindFirstWordRelatedToEntryKey("K00076", data.Dictionaries).Word);
			Assert.Contains("K00076", groups.ExtractDictionaryEntryKeys());
			// Replacing a word the sentence does not contain returns the same instance.
			Assert.Same(groups, groups.Replace(data.Words.Get("K00200"), "x"));
			Assert.Equal("東京に行ったよ！", groups.Replace(data.Words.Get("K00301"), "東京~w:K00300~").ToString(data.Dictionaries));
		}

		[Fact]
		public void IntegrityCheckFindsMismappedBlocks()
		{
			using var data = new GameData().Start();
			// Parses the string and checks one block with its neighbours, passing null past either
			// end.
			bool Check(string sentence, int index)
			{
				var blocks = new JapaneseSentence(sentence).GetBlocks();
				return JapaneseSentenceBlockUtils.SentenceIntegrityCheck(blocks[index], index > 0 ? blocks[index - 1] : null,
					index + 1 < blocks.Length ? blocks[index + 1] : null, data.Dictionaries);
			}

			Assert.True(Check("が|。", 0));
			Assert.False(Check("猫~w:K09999~", 0));
			Assert.False(Check("行く~v:K00048bv~", 0));
			Assert.True(Check("行きます~v:K00048bv~", 0));
			// に after a person is the interlocutor's (K00932), after a place the place's (K00135).
			Assert.False(Check("私~w:K00101~|に~w:K00135~", 1));
			Assert.True(Check("私~w:K00101~|に~w:K00932~", 1));
			Assert.True(Check("東京~w:K00300~|に~w:K00135~", 1));
			// 町 after a town name is read ちょう.
			Assert.False(Check("町田~w:K00301~|町~w:K00076~", 1));
			// A na-adjective in its bare form before a noun lacks its な.
			Assert.False(Check("好き~a:K00111z~|コーヒー~w:K00200~", 0));
			Assert.True(Check("好きな~a:K00111na~|コーヒー~w:K00200~", 0));
			// A common noun before a suffix is no name.
			Assert.False(Check("コーヒー~w:K00200~|区~w:K01051~", 0));
			Assert.True(Check("キノコ~n:Kinoko~|区~w:K01051~", 0));
			// Every block of every sentence returned for (2, 2) must pass the check.
			Assert.True(data.Sentences.GetUnlockedExempleSentences(2, 2).All(s =>
				s.Sentence.GetBlocks().Select((b, i) => Check(s.Sentence.OriginalString, i)).All(ok => ok)));
		}
	}
}
