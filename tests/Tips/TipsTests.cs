using System.Collections.Generic;
using System.Linq;
using Tips;
using UnityEngine;
using Xunit;

namespace Tests.Tips
{
	public class TipsTests
	{
		private static HashSet<string> PickedKeys(TipsDictionary dictionary, int prefecture, int maxPrefecture, int maxGroup)
		{
			var keys = new HashSet<string>();
			for (int i = 0; i < 300; i++)
				keys.Add(dictionary.GetRandomTip(prefecture, maxPrefecture, maxGroup).Key);
			return keys;
		}

		[Fact]
		public void TheImportedTableGivesTipsWithTheirRulesTextAndImage()
		{
			using var scene = new TipsScene();

			Tip tip = scene.Dictionary.Get<Tip>("4");
			Assert.Equal("The castle opens at night.", tip.Text);
			Assert.Equal(1, tip.Prefecture);
			Assert.Equal(5, tip.Group);
			Assert.True(tip.OnlyInPrefecture);
			Assert.False(scene.Dictionary.Get<Tip>("6").OnlyInPrefecture);

			Tip inn = scene.Dictionary.GetDefault();
			Assert.Equal("1", inn.Key);
			Assert.Same(scene.InnImage, inn.Image);
			Assert.Equal(Color.white, inn.ImageColor);
			Tip map = scene.Dictionary.Get<Tip>("5");
			Assert.Same(scene.MapImage, map.Image);
			Assert.Equal(new Color(1f, 0.5f, 0f), map.ImageColor);
			// A tip without an image entry: no sprite, transparent black.
			Assert.Null(tip.Image);
			Assert.Equal(new Color(), tip.ImageColor);
		}

		[Fact]
		public void TipsAreInTheCurrentLanguageWithTheDefaultLanguageForEmptyCells()
		{
			using var scene = new TipsScene();
			scene.Localization.CurrentLanguage.SetValue(scene.Localization.French);

			Assert.Equal("Achetez une carte.", scene.Dictionary.Get<Tip>("5").Text);
			Assert.StartsWith("Say konnichiwa", scene.Dictionary.Get<Tip>("6").Text);
		}

		[Fact]
		public void JapaneseTextInATipIsInsertedWithItsAudioLink()
		{
			using var scene = new TipsScene();

			Assert.Equal("Say konnichiwa<link=audio:japaneseText:konnichiwa>  <sprite name=\"Speaker\" color=#000000></link> to greet.",
				scene.Dictionary.Get<Tip>("6").Text);
		}

		[Fact]
		public void ARandomTipIsOneSuitedToTheProgressAndPlace()
		{
			using var scene = new TipsScene();

			// In prefecture 1 with groups up to 2 unlocked and prefectures up to 1 reached: tips of
			// prefecture 0 at any group, prefecture 1 up to group 2 (tip 4 needs group 5), not
			// prefecture 2; never the default tip.
			Assert.Equal(new HashSet<string> { "2", "3", "6" }, PickedKeys(scene.Dictionary, 1, 1, 2));

			// With group 5 unlocked, the prefecture-only tip 4 comes in.
			Assert.Equal(new HashSet<string> { "2", "3", "4", "6" }, PickedKeys(scene.Dictionary, 1, 1, 5));

			// Elsewhere, tip 4 stays out whatever the progress.
			Assert.Equal(new HashSet<string> { "2", "3", "5", "6" }, PickedKeys(scene.Dictionary, 2, 2, 9));
		}

		[Fact]
		public void TheDefaultTipIsGivenForMinusTwoOrWhenNoTipSuits()
		{
			using var scene = new TipsScene();

			Assert.Equal(new HashSet<string> { "1" }, PickedKeys(scene.Dictionary, -2, 2, 9));

			// No prefecture reached yet (-1): every tip is of a later prefecture.
			Assert.Equal(new HashSet<string> { "1" }, PickedKeys(scene.Dictionary, 0, -1, 0));
		}
	}
}
