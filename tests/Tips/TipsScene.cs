/*
 * Builds tips assets as the editor import would. The table is written to a file in the
 * localization scene's folder, read with CSVReaderUtils, and its parts are set into the private
 * fields of TipsData. Language setup, an image table and a Japanese-text formatter are added, and
 * last a TipsDictionary is pointed at the data. Dispose only disposes the localization scene.
 */
using System;
using System.IO;
using System.Linq;
using Localization;
using Tests.Localization;
using Tips;
using Tools;
using UnityEngine;

namespace Tests.Tips
{
	/// <summary>
	/// What the tip assets hold: the tip table imported into TipsData (tab-separated: Key, Prefecture,
	/// Group, OnlyInPrefecture, one Tip column per language), as the editor import fills it, with its
	/// image table and Japanese-text formatter, and the TipsDictionary over it. Languages come from
	/// the localization scene.
	/// </summary>
	internal sealed class TipsScene : IDisposable
	{
		/// <summary>
		/// Tip 6 has false in place of 0 and an empty French cell. The tests use it for flag
		/// parsing, the fallback to the default language, and Japanese text insertion.
		/// </summary>
		public const string Table =
			"Key\tPrefecture\tGroup\tOnlyInPrefecture\tTipEnglish\tTipFrench\n" +
			"1\t0\t0\t0\tRest at the inn.\tReposez-vous à l'auberge.\n" +
			"2\t0\t1\t0\tTalk to everyone.\tParlez à tout le monde.\n" +
			"3\t1\t2\t0\tTrains are fast.\tLes trains sont rapides.\n" +
			"4\t1\t5\t1\tThe castle opens at night.\tLe château ouvre la nuit.\n" +
			"5\t2\t0\t0\tBuy a map.\tAchetez une carte.\n" +
			"6\t0\t3\tfalse\tSay <japaneseText=konnichiwa> to greet.\t\n";

		public readonly LocalizationScene Localization = new LocalizationScene();
		public readonly TipsData Data = ScriptableObject.CreateInstance<TipsData>();
		public readonly TipsImageData Images = ScriptableObject.CreateInstance<TipsImageData>();
		public readonly TipsDictionary Dictionary = ScriptableObject.CreateInstance<TipsDictionary>();
		public readonly Sprite InnImage = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
		public readonly Sprite MapImage = Sprite.Create(null, new Rect(0, 0, 2, 2), Vector2.zero);

		public TipsScene(string table = Table)
		{
			string path = Path.Combine(Localization.Folder.Path, "tips.tsv");
			File.WriteAllText(path, table);
			// The Key column gives the keys; each row's content holds the listed columns, in the
			// listed order.
			var (header, keys, rows) = CSVReaderUtils.LoadKeyContentDataCSV(path, '\t', "Key",
				new[] { "Prefecture", "Group", "OnlyInPrefecture", "TipEnglish", "TipFrench" });
			SerializedFields.Set(Data, "_header", header.Split('\t'));
			SerializedFields.Set(Data, "_keys", keys.ToArray());
			SerializedFields.Set(Data, "_content", rows.ToArray());
			SerializedFields.Set(Data, "_keyHeader", "Key");
			// Each plain column header maps to a column of the same name.
			SerializedFields.Set(Data, "_headers", new[] { "Prefecture", "Group", "OnlyInPrefecture" }
				.Select(h => new CSVDictionaryData.DictionaryHeader { Key = h, Value = h }).ToArray());
			SerializedFields.Set(Data, "_languages", Localization.List);
			SerializedFields.Set(Data, "_currentLanguage", Localization.CurrentLanguage);
			// One localized header, Tip, maps each language to its own column.
			SerializedFields.Set(Data, "_localizedHeaders", new[]
			{
				new CSVLocalizedDictionaryData.LocalizedHeader
				{
					Key = "Tip",
					Values = new[]
					{
						new CSVLocalizedDictionaryData.LocalizedValue { Language = Localization.English, Value = "TipEnglish" },
						new CSVLocalizedDictionaryData.LocalizedValue { Language = Localization.French, Value = "TipFrench" }
					}
				}
			});
			// English is made current only after the language list and localized headers are set.
			Localization.CurrentLanguage.SetValue(Localization.English);

			// Tip 1 shows the inn in white (the default colour); tip 5 the map, tinted.
			var imagesField = typeof(TipsImageData).GetField("_images", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			var entryType = imagesField.FieldType.GetElementType();
			var entries = Array.CreateInstance(entryType, 2);
			entries.SetValue(NewImageEntry(entryType, "1", InnImage, null), 0);
			entries.SetValue(NewImageEntry(entryType, "5", MapImage, new Color(1f, 0.5f, 0f)), 1);
			imagesField.SetValue(Images, entries);
			SerializedFields.Set(Data, "_tipsImages", Images);

			var audio = ScriptableObject.CreateInstance<AudioInTextFormatter>();
			var japanese = ScriptableObject.CreateInstance<InsertJapaneseTextFormatter>();
			SerializedFields.Set(japanese, "_japaneseTextDictionary", ScriptableObject.CreateInstance<GameTextDictionaryVariable>());
			SerializedFields.Set(japanese, "_audioFormatter", audio);
			SerializedFields.Set(Data, "_japaneseTextFormatter", japanese);

			SerializedFields.Set(Dictionary, "_source", Data);
		}

		private static object NewImageEntry(Type entryType, string key, Sprite sprite, Color? color)
		{
			// Passing true lets a non-public parameterless constructor be used.
			object entry = Activator.CreateInstance(entryType, true);
			entryType.GetField("Key").SetValue(entry, key);
			entryType.GetField("Sprite").SetValue(entry, sprite);
			// With no colour, the entry keeps its own default; the tests expect white for the inn.
			if (color.HasValue)
				entryType.GetField("Color").SetValue(entry, color.Value);
			return entry;
		}

		public void Dispose() => Localization.Dispose();
	}
}
