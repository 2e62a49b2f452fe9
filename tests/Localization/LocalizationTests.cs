/*
 * Covers how LocalizationManager picks its language on Start and how texts follow later changes.
 * The order checked is a saved option naming a known language, then a non-beta language matching
 * the system UI culture (fr-CA picks French), then the list's default. The picked key is written
 * back to the option. Later tests change the option and check that LocalizedString, GameText,
 * manager lookups and the secondary language variable follow.
 */
using System;
using Localization;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Localization
{
	public class LocalizationTests
	{
		[Fact]
		public void SavedLanguageWinsOverTheSystemLanguage()
		{
			using var scene = new LocalizationScene("en-US");
			// Saved before Start, so Awake finds it.
			LanguageOptions.Instance.Language.Value = "fr";

			scene.Start();

			Assert.Same(scene.French, scene.CurrentLanguage.Value);
			Assert.Equal("Annuler", new LocalizedString("Basic/Cancel").GetText());
		}

		[Fact]
		public void WithoutASavedLanguageTheSystemLanguageIsPickedAndSaved()
		{
			using var scene = new LocalizationScene("fr-CA");

			scene.Start();

			Assert.Same(scene.French, scene.CurrentLanguage.Value);
			// The language picked from the system is saved to the option.
			Assert.Equal("fr", LanguageOptions.Instance.Language.Value);
			// The explicit string conversion is expected to give the translated text, like
			// GetText.
			Assert.Equal("Oui", (string)new LocalizedString("Basic/Yes"));
		}

		[Fact]
		public void WithoutAMatchingLanguageTheListDefaultIsPicked()
		{
			// German has no language in the list, so the list default, English, is picked and
			// saved.
			using var scene = new LocalizationScene("de-DE");

			scene.Start();

			Assert.Same(scene.English, scene.CurrentLanguage.Value);
			Assert.Equal("en", LanguageOptions.Instance.Language.Value);
			Assert.Equal("Yes", new LocalizedString("Basic/Yes").GetText());
		}

		[Fact]
		public void ABetaLanguageIsNotPickedFromTheSystemLanguage()
		{
			// Japanese matches ja-JP but is beta, so the default is used.
			using var scene = new LocalizationScene("ja-JP");

			scene.Start();

			Assert.Same(scene.English, scene.CurrentLanguage.Value);
		}

		[Fact]
		public void AnUnknownSavedLanguageFallsBackToTheSystemLanguage()
		{
			using var scene = new LocalizationScene("fr-FR");
			// xx names no language, so the choice falls through to the system culture.
			LanguageOptions.Instance.Language.Value = "xx";

			scene.Start();

			Assert.Same(scene.French, scene.CurrentLanguage.Value);
		}

		[Fact]
		public void EveryTextFollowsALanguageChange()
		{
			using var scene = new LocalizationScene("en-US");
			scene.Start();
			var cancel = new LocalizedString("Basic/Cancel");
			var result = new LocalizedString("Basic/ResultWithValue");
			var gameText = new GameText("Basic/Name", scene.Dictionary);
			Assert.Equal("Cancel", cancel.GetText());
			Assert.Equal("Name", gameText.ToString());
			bool changed = false;
			// Disposed at the end of the test by the using declaration.
			using var subscription = LanguageOptions.Instance.OnLanguageChanged.Subscribe(_ => changed = true);

			LanguageOptions.Instance.Language.Value = "fr";
			PlayerLoop.RunFrames(1);

			Assert.True(changed);
			Assert.Same(scene.French, scene.CurrentLanguage.Value);
			Assert.Equal("Annuler", cancel.GetText());
			// #VALUE in the French pattern is replaced by 3.
			Assert.Equal("3 résultats", result.WithParameters(("#VALUE", "3")));
			Assert.Equal("Nom", gameText.ToString());
			// global:: is needed because inside Tests.Localization the name Tools would resolve to
			// the Tests.Tools namespace first.
			Assert.Equal("Nom", global::Tools.ToolsExtensions.WithParameters(scene.Manager.GetText("Basic/Name")));

			// No frame is run here, so the switch back is expected to apply within the set itself.
			LanguageOptions.Instance.Language.Value = "en";

			Assert.Equal("Cancel", cancel.GetText());
			Assert.Equal("Name", gameText.ToString());
		}

		[Fact]
		public void TheShippedTableHasEveryKeyInEveryLanguage()
		{
			using var scene = new LocalizationScene("en-US");
			scene.Start();
			// For each key, the language is set to French and back, so every iteration starts by
			// reading English; no key is expected to carry audio.
			foreach (var key in scene.Data.Keys)
			{
				string english = scene.Manager.GetText(key).GetText();
				LanguageOptions.Instance.Language.Value = "fr";
				string french = scene.Manager.GetText(key).GetText();
				LanguageOptions.Instance.Language.Value = "en";

				Assert.False(string.IsNullOrEmpty(english), key);
				Assert.False(string.IsNullOrEmpty(french), key);
				Assert.False(scene.Manager.GetText(key).HasAudio(), key);
			}
			Assert.Contains("Basic/Ok", scene.Data.Keys);
		}

		[Fact]
		public void AKeyMissingFromTheTableShowsTheKey()
		{
			using var scene = new LocalizationScene("en-US");
			scene.Start();

			// An unknown key comes back as its own text.
			Assert.Equal("Missing/Key", new LocalizedString("Missing/Key").GetText());
		}

		[Fact]
		public void SecondaryLanguageFollowsThePrimaryWhileItIsOff()
		{
			using var scene = new LocalizationScene("en-US");
			scene.Start(withSecondaryLanguage: true);
			// With the option off, the enabled secondary variable mirrors the main language.
			Assert.False(LanguageOptions.Instance.IsUsingSecondaryLanguage);
			Assert.Same(scene.English, scene.SecondaryLanguage.Value);

			LanguageOptions.Instance.Language.Value = "fr";
			Assert.Same(scene.French, scene.SecondaryLanguage.Value);

			// Once the option is on, a main-language change leaves the secondary language where it
			// was.
			LanguageOptions.Instance.UseSecondaryLanguage.Value = true;
			LanguageOptions.Instance.Language.Value = "en";
			Assert.Same(scene.French, scene.SecondaryLanguage.Value);
			Assert.Same(scene.English, scene.CurrentLanguage.Value);
		}

		[Fact]
		public void TimesAndDatesAreWrittenInTheLanguageCulture()
		{
			using var scene = new LocalizationScene("en-US");

			// 1 day and 3 hours is 27 hours, so the span reads 27:05:09. Dates use each language's
			// culture: month first for en-US, day first for fr-FR. No Start is needed.
			Assert.Equal("27:05:09", new TimeSpan(1, 3, 5, 9).ToLocalizedString(scene.French));
			Assert.Equal("12/31/2025", new DateTime(2025, 12, 31).ToLocalizedString(scene.English));
			Assert.Equal("31/12/2025", new DateTime(2025, 12, 31).ToLocalizedString(scene.French));
		}
	}
}
