using Tools;
using UnityEngine;

namespace Tests.Tools
{
	/// <summary>
	/// A CSV text table as the parts that own one write it (081, 091): each row gives a SimpleText
	/// from the column mapped to "Text".
	/// </summary>
	public class TestTextTable : CSVDictionaryData
	{
		protected override char Separator => ';';

		protected override object GenerateDictionaryEntry(string key, string content)
			=> new SimpleText(GetStringContent("Text", SplitContent(content)));

		/// <summary>
		/// What the imported CSV asset holds: the header row, the keys and the rows, already split.
		/// </summary>
		public static TestTextTable Of(params string[] rows)
		{
			var table = ScriptableObject.CreateInstance<TestTextTable>();
			var keys = new string[rows.Length];
			for (int i = 0; i < rows.Length; i++)
				keys[i] = rows[i].Split(';')[0];
			SerializedFields.Set(table, "_header", new[] { "key", "en" });
			SerializedFields.Set(table, "_keys", keys);
			SerializedFields.Set(table, "_content", rows);
			SerializedFields.Set(table, "_keyHeader", "key");
			SerializedFields.Set(table, "_headers", new[] { new CSVDictionaryData.DictionaryHeader { Key = "Text", Value = "en" } });
			return table;
		}
	}
}
