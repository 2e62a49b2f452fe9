/// <summary>
/// Holds one radical's key, stroke count, meaning, Japanese reading and its romaji; all values are
/// fixed at construction, and Radical returns the same string as Key.
/// </summary>
public class KanjiRadicalEntry
{
	public KanjiRadicalEntry(string key, int stroke, string meaning, string japanese, string japaneseRomaji)
	{
		Key = key;
		Stroke = stroke;
		Meaning = meaning;
		Japanese = japanese;
		JapaneseRomaji = japaneseRomaji;
	}

	public string Key { get; private set; }
	public string Radical => Key;
	public int Stroke { get; private set; }
	public string Meaning { get; private set; }
	public string Japanese { get; private set; }
	public string JapaneseRomaji { get; private set; }
}
