/*
 * Builds in code the localization objects a scene and its assets would hold, so tests can wake a
 * real LocalizationManager over them. The constructor sets the process UI culture first, creates
 * three languages with Japanese marked beta, and loads the shipped translation table into
 * LocalizationData. Nothing runs until Start creates the manager on an inactive object, sets its
 * fields and activates it. Dispose destroys the manager, runs a frame, restores the culture
 * captured at construction and releases the folder. Tests create it in a using block so this
 * restore happens even when an assertion fails.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Localization;
using Tests.Tools;
using Tools;
using UnityEngine;

namespace Tests.Localization
{
	/// <summary>
	/// What the first scene and the localization assets hold: English (default) and French languages,
	/// their list, the current-language variable, the LocalizationData table filled from the shipped
	/// translations.tsv (as the editor import fills the asset), its dictionary variable and the
	/// LocalizationManager; over a prefs folder of its own and a chosen system language.
	/// </summary>
	internal sealed class LocalizationScene : IDisposable
	{
		/// <summary>
		/// Resolved relative to the base directory of the running test binaries.
		/// </summary>
		public static string TablePath => Path.Combine(AppContext.BaseDirectory, "091_Localization", "Data", "translations.tsv");

		public readonly TempDataFolder Folder = new TempDataFolder();
		public readonly Language English;
		public readonly Language French;
		public readonly Language Japanese;
		public readonly LanguageList List;
		public readonly LanguageVariable CurrentLanguage = ScriptableObject.CreateInstance<LanguageVariable>();
		public readonly LanguageVariable SecondaryLanguage = ScriptableObject.CreateInstance<LanguageVariable>();
		public readonly LocalizationData Data;
		public readonly GameTextDictionaryVariable Dictionary = ScriptableObject.CreateInstance<GameTextDictionaryVariable>();
		public LocalizationManager Manager { get; private set; }

		/// <summary>
		/// Captured when the field initializers run, before the constructor body replaces the
		/// culture, so Dispose can put back the caller's value.
		/// </summary>
		private readonly CultureInfo _previousCulture = CultureInfo.CurrentUICulture;
		private GameObject _managerObject;

		public LocalizationScene(string systemCulture = "en-US")
		{
			// Set before Start, since the manager is expected to derive the system language from
			// this culture when no language is saved.
			CultureInfo.CurrentUICulture = new CultureInfo(systemCulture);
			English = NewLanguage("en", "English", "en-US", SystemLanguage.English);
			French = NewLanguage("fr", "Français", "fr-FR", SystemLanguage.French);
			Japanese = NewLanguage("ja", "日本語", "ja-JP", SystemLanguage.Japanese);
			// Japanese is in the list but has no column in the table's translation header below.
			SerializedFields.Set(Japanese, "_isBeta", true);
			List = ScriptableObject.CreateInstance<LanguageList>();
			SerializedFields.Set(List, "_languages", new[] { English, French, Japanese });
			SerializedFields.Set(List, "_defaultLanguage", English);

			Data = ScriptableObject.CreateInstance<LocalizationData>();
			// Reads the key column and the English, French and AudioIndex columns. Each row comes
			// back as one tab-joined string in that column order, which is why the header is split
			// on tabs but rows are stored whole.
			var (header, keys, rows) = CSVReaderUtils.LoadKeyContentDataCSV(TablePath, '\t', "Key", new[] { "English", "French", "AudioIndex" });
			SerializedFields.Set(Data, "_header", header.Split('\t'));
			SerializedFields.Set(Data, "_keys", keys.ToArray());
			SerializedFields.Set(Data, "_content", rows.ToArray());
			SerializedFields.Set(Data, "_keyHeader", "Key");
			SerializedFields.Set(Data, "_headers", new[] { new CSVDictionaryData.DictionaryHeader { Key = "AudioIndex", Value = "AudioIndex" } });
			SerializedFields.Set(Data, "_languages", List);
			SerializedFields.Set(Data, "_currentLanguage", CurrentLanguage);
			// The Translation header maps each language to its column; only English and French
			// have one.
			SerializedFields.Set(Data, "_localizedHeaders", new[]
			{
				new CSVLocalizedDictionaryData.LocalizedHeader
				{
					Key = "Translation",
					Values = new[]
					{
						new CSVLocalizedDictionaryData.LocalizedValue { Language = English, Value = "English" },
						new CSVLocalizedDictionaryData.LocalizedValue { Language = French, Value = "French" }
					}
				}
			});
			SerializedFields.Set(Dictionary, "_source", Data);
		}

		private static Language NewLanguage(string key, string displayName, string culture, SystemLanguage systemLanguage)
		{
			var language = ScriptableObject.CreateInstance<Language>();
			language.name = key;
			SerializedFields.Set(language, "_key", key);
			SerializedFields.Set(language, "_displayName", displayName);
			SerializedFields.Set(language, "_cultureName", culture);
			SerializedFields.Set(language, "_relatedSystemLanguages", new[] { systemLanguage });
			return language;
		}

		/// <summary>
		/// The scene's LocalizationManager, woken with its serialized fields set (Awake picks the language).
		/// </summary>
		public LocalizationManager Start(bool withSecondaryLanguage = false)
		{
			_managerObject = new GameObject("Localization");
			// Inactive while its fields are set, so Awake sees them when the object is activated.
			_managerObject.SetActive(false);
			Manager = _managerObject.AddComponent<LocalizationManager>();
			SerializedFields.Set(Manager, "_dictionary", Dictionary);
			SerializedFields.Set(Manager, "_languages", List);
			SerializedFields.Set(Manager, "_otherDictionariesToRefresh", new GameTextDictionaryVariable[0]);
			SerializedFields.Set(Manager, "_currentLanguage", CurrentLanguage);
			var secondary = new Optional<LanguageVariable>(SecondaryLanguage);
			// The secondary variable is always assigned; the flag decides whether the Optional
			// wrapping it is enabled.
			secondary.SetEnabled(withSecondaryLanguage);
			SerializedFields.Set(Manager, "_currentSecondaryLanguage", secondary);
			_managerObject.SetActive(true);
			return Manager;
		}

		public void Dispose()
		{
			// DestroyImmediate removes the manager at once, before the culture and folder are
			// restored, rather than at the end of a later frame; the frame run afterwards lets
			// other pending destruction finish.
			if (_managerObject != null)
				UnityEngine.Object.DestroyImmediate(_managerObject);
			PlayerLoop.RunFrames(1);
			CultureInfo.CurrentUICulture = _previousCulture;
			Folder.Dispose();
		}
	}
}
