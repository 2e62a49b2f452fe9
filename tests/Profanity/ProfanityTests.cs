/*
 * Checks the profanity filter against two small word lists, one with CRLF line endings and one
 * with LF. It covers case-insensitive matching, masking with one asterisk per letter, and names
 * that merely contain a listed word.
 */
using Profanity;
using UnityEngine;
using Xunit;

namespace Tests.Profanity
{
	public class ProfanityTests
	{
		// The filter reads its lists once per run of the game: every test gives the same lists.
		private static ProfanityFilterSources Sources()
		{
			var sources = ScriptableObject.CreateInstance<ProfanityFilterSources>();
			SerializedFields.Set(sources, "_sources", new[] { new TextAsset("darn\r\nheck\r\n"), new TextAsset("blast\n") });
			return sources;
		}

		[Fact]
		public void ANameWithAListedWordIsFiltered()
		{
			var filter = new ProfanityFilter(Sources());

			Assert.Equal("****", filter.Filter("Darn"));
			Assert.Equal("Captain ***** Bones", filter.Filter("Captain Blast Bones"));
			Assert.Equal("Ada Lovelace", filter.Filter("Ada Lovelace"));
		}

		[Fact]
		public void OnlyAWholeListedWordIsBanned()
		{
			Assert.True(ProfanityFilter.IsBanned("HECK", Sources()));
			// "Heckler" contains "heck" but is not the word itself, so it is valid and left
			// unmasked.
			Assert.True(ProfanityFilter.IsValid("Heckler", Sources()));
			Assert.Equal("Heckler", new ProfanityFilter(Sources()).Filter("Heckler"));
		}
	}
}
