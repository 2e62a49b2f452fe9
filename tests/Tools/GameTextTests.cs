using Tools;
using Tools.Interfaces;
using UnityEngine;
using Xunit;

namespace Tests.Tools
{
	public class GameTextTests
	{
		// What the imported CSV asset holds: the header row, the keys and the rows, already split.
		private static TestTextTable Table(params string[] rows)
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

		private static GameTextDictionaryVariable Dictionary(CSVDictionaryData table)
		{
			var dictionary = ScriptableObject.CreateInstance<GameTextDictionaryVariable>();
			SerializedFields.Set(dictionary, "_source", table);
			return dictionary;
		}

		[Fact]
		public void GameTextReadsItsTextFromTheCsvDictionary()
		{
			var dictionary = Dictionary(Table("HELLO;Hello #NAME!", "BYE;Goodbye"));
			var text = new GameText("BYE", dictionary);

			Assert.Equal("Goodbye", (string)text);
			Assert.Equal("Goodbye", text.GetText());
			Assert.True(text.IsKeyExistingInDictionary());
			Assert.False(text.HasAudio());
		}

		[Fact]
		public void ParametersAreReplacedInTheDictionaryText()
		{
			var text = new GameText("HELLO", Dictionary(Table("HELLO;Hello #NAME!")));

			Assert.Equal("Hello Aiko!", text.Replace("#NAME", "Aiko"));
			Assert.Equal("Hello Aiko!", text.GetIGameText().WithParameters(("#NAME", "Aiko")));
		}

		[Fact]
		public void MissingKeyFallsBackToTheKeyItself()
		{
			var text = new GameText("UNKNOWN_KEY", Dictionary(Table("HELLO;Hello")));

			Assert.False(text.IsKeyExistingInDictionary());
			Assert.Equal("UNKNOWN_KEY", (string)text);
		}

		[Fact]
		public void DirtyDictionaryIsRebuiltFromItsSource()
		{
			var table = Table("HELLO;Hello");
			var dictionary = Dictionary(table);
			var text = new GameText("HELLO", dictionary);
			Assert.Equal("Hello", (string)text);

			SerializedFields.Set(table, "_content", new[] { "HELLO;Bonjour" });
			Assert.Equal("Hello", (string)text);
			dictionary.MarkAsDirty();

			Assert.Equal("Bonjour", (string)text);
			Assert.False(dictionary.IsDirtyProperty.Value);
		}

		[Fact]
		public void OuterFormattersRunOnTheFinalText()
		{
			var upperCase = ScriptableObject.CreateInstance(typeof(TextFormatter).Assembly.GetType("Tools.UpperCaseTextFormatter"));
			var text = new GameText("BYE", Dictionary(Table("BYE;Goodbye")));
			SerializedFields.Set(text, "_formatters", new[] { (TextFormatter)upperCase });

			Assert.Equal("GOODBYE", text.ToString());
		}

		[Fact]
		public void TextWithoutDictionaryIsItsKey()
		{
			IGameText text = GameText.FromText("Plain words").GetIGameText();

			Assert.Equal("Plain words", text.GetText());
			Assert.Equal("Plain words", text.Key);
		}
	}
}
