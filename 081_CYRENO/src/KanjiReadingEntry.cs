/// <summary>
/// Immutable kanji reading record; Romanji is derived from Reading when loaded.
/// </summary>
public class KanjiReadingEntry
{
	public KanjiReadingEntry(string key, char kanji, string reading, string romanji, KanjiReadingType type)
	{
		Key = key;
		Kanji = kanji;
		Reading = reading;
		Romanji = romanji;
		Type = type;
	}

	public string Key { get; private set; }
	public char Kanji { get; private set; }
	public string Reading { get; private set; }
	public string Romanji { get; private set; }
	public KanjiReadingType Type { get; private set; }
}
