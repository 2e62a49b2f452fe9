using Tools;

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
	}
}
