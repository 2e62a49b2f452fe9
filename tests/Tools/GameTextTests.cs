/*
 * Checks that GameText looks its key up in a GameTextDictionaryVariable built over a
 * TestTextTable, and falls back to the key when the key is absent. It also checks that the text is
 * read again from the table after the dictionary is marked dirty, and that formatters run on the
 * final text.
 */
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.Tools
{
	public class GameTextTests
	{
		private static GameTextDictionaryVariable Dictionary(CSVDictionaryData table)
		{
			var dictionary = ScriptableObject.CreateInstance<GameTextDictionaryVariable>();
			// The dictionary gets its table only through the serialized _source field, set by
			// name.
			SerializedFields.Set(dictionary, "_source", table);
			return dictionary;
		}

		[Fact]
		public void GameTextReadsItsTextFromTheCsvDictionary()
		{
			var dictionary = Dictionary(TestTextTable.Of("HELLO;Hello #NAME!", "BYE;Goodbye"));
			var text = new GameText("BYE", dictionary);

			Assert.Equal("Goodbye", (string)text);
			Assert.Equal("Goodbye", text.GetText());
			Assert.True(text.IsKeyExistingInDictionary());
			Assert.False(text.HasAudio());
		}

		[Fact]
		public void MissingKeyFallsBackToTheKeyItself()
		{
			var text = new GameText("UNKNOWN_KEY", Dictionary(TestTextTable.Of("HELLO;Hello")));

			Assert.False(text.IsKeyExistingInDictionary());
			Assert.Equal("UNKNOWN_KEY", (string)text);
			Assert.Equal("", new GameText("", Dictionary(TestTextTable.Of("HELLO;Hello"))).GetText());
		}

		[Fact]
		public void DirtyDictionaryIsRebuiltFromItsSource()
		{
			var table = TestTextTable.Of("HELLO;Hello");
			var dictionary = Dictionary(table);
			var text = new GameText("HELLO", dictionary);
			Assert.Equal("Hello", (string)text);

			// Changing the table's rows alone leaves the text as it was. Only after MarkAsDirty
			// does it read the new row, and the dirty flag is then false again.
			SerializedFields.Set(table, "_content", new[] { "HELLO;Bonjour" });
			Assert.Equal("Hello", (string)text);
			dictionary.MarkAsDirty();

			Assert.Equal("Bonjour", (string)text);
			Assert.False(dictionary.IsDirtyProperty.Value);
		}

		[Fact]
		public void OuterFormattersRunOnTheFinalText()
		{
			// UpperCaseTextFormatter is found by name in the assembly that holds TextFormatter.
			var upperCase = ScriptableObject.CreateInstance(typeof(TextFormatter).Assembly.GetType("Tools.UpperCaseTextFormatter"));
			var text = new GameText("BYE", Dictionary(TestTextTable.Of("BYE;Goodbye")));
			SerializedFields.Set(text, "_formatters", new[] { (TextFormatter)upperCase });

			Assert.Equal("GOODBYE", text.ToString());
		}
	}
}
