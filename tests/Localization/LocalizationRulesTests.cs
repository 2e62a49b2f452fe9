/*
 * Checks two table rules through a LocalizationScene: a colon formatter that follows the scene's
 * current language, and a fallback to the default language for an empty cell.
 */
using System;
using Localization;
using UnityEngine;
using Xunit;

namespace Tests.Localization
{
	public class LocalizationRulesTests
	{
		[Fact]
		public void ColonFormatterPutsASpaceBeforeTheColonInFrench()
		{
			using var scene = new LocalizationScene("en-US");
			scene.Start();
			var formatter = ScriptableObject.CreateInstance<AppendColonTextFormatter>();
			// The formatter reads the scene's language variable, so switching the saved language
			// option changes its output; French puts a space before the colon.
			SerializedFields.Set(formatter, "_currentLanguage", scene.CurrentLanguage);

			Assert.Equal("Name:", formatter.ProcessString(new LocalizedString("Basic/Name")));
			LanguageOptions.Instance.Language.Value = "fr";
			Assert.Equal("Nom :", formatter.ProcessString(new LocalizedString("Basic/Name")));
		}

		[Fact]
		public void AnEmptyCellFallsBackToTheDefaultLanguage()
		{
			using var scene = new LocalizationScene("en-US");
			var keys = (string[])SerializedFields.Get(scene.Data, "_keys");
			var content = (string[])SerializedFields.Get(scene.Data, "_content");
			int index = Array.IndexOf(keys, "Basic/Ok");
			// Rows hold English, French and AudioIndex joined by tabs, so this empties the French
			// cell; it is edited before Start so the manager reads the edited row.
			content[index] = "OK\t\t0";
			LanguageOptions.Instance.Language.Value = "fr";
			scene.Start();

			Assert.Equal("OK", new LocalizedString("Basic/Ok").GetText());
			Assert.Equal("Oui", new LocalizedString("Basic/Yes").GetText());
		}
	}
}
