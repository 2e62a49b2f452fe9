using System;
using Localization;
using Tools;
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
			SerializedFields.Set(formatter, "_currentLanguage", scene.CurrentLanguage);

			Assert.Equal("Name:", formatter.ProcessString(new LocalizedString("Basic/Name")));
			LanguageOptions.Instance.Language.Value = "fr";
			Assert.Equal("Nom :", formatter.ProcessString(new LocalizedString("Basic/Name")));
		}

		[Fact]
		public void TimeStringsCountHoursPastADayAndKeepTheSign()
		{
			Assert.Equal("0:00:00", TimeSpan.Zero.ToTimeString("en-US"));
			Assert.Equal("-1:02:03", new TimeSpan(-1, -2, -3).ToTimeString("fr-FR"));
			Assert.Throws<System.Globalization.CultureNotFoundException>(() => TimeSpan.Zero.ToTimeString("not a culture"));
		}

		[Fact]
		public void AnEmptyCellFallsBackToTheDefaultLanguage()
		{
			using var scene = new LocalizationScene("en-US");
			var keys = (string[])SerializedFields.Get(scene.Data, "_keys");
			var content = (string[])SerializedFields.Get(scene.Data, "_content");
			int index = Array.IndexOf(keys, "Basic/Ok");
			content[index] = "OK\t\t0";
			LanguageOptions.Instance.Language.Value = "fr";
			scene.Start();

			Assert.Equal("OK", new LocalizedString("Basic/Ok").GetText());
			Assert.Equal("Oui", new LocalizedString("Basic/Yes").GetText());
		}
	}
}
