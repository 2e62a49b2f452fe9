using System.Collections.Generic;
using Tools;
using Xunit;

namespace Tests.AudioTools
{
	public class AudioRulesTests
	{
		[Fact]
		public void ReferencesAreEqualByAssetGuidAndNullOnlyEqualsNull()
		{
			Assert.True(new AssetReferenceAudio("a").AreEqualsRef(new AssetReferenceAudio("a")));
			Assert.False(new AssetReferenceAudio("a").AreEqualsRef(new AssetReferenceAudio("b")));
			Assert.False(AddressablesExtensions.AreEqualsRef(null, new AssetReferenceAudio("a")));
			Assert.False(new AssetReferenceAudio("a").AreEqualsRef(null));
			Assert.True(AddressablesExtensions.AreEqualsRef(null, null));
		}

		[Fact]
		public void LastElementOfAnEmptyListIsTheDefault()
		{
			Assert.Equal(3, new List<int> { 1, 2, 3 }.GetLastElement());
			Assert.Null(new List<string>().GetLastElement());
			Assert.Null(((List<string>)null).GetLastElement());
		}
	}
}
