/// <summary>
/// Immutable kanjidex record, built from one row of the kanjidex table (row key = the kanji).
/// </summary>
public class KanjiEntry
{
	public KanjiEntry(char kanji, string jlpt, int stroke, string schoolGrade, int frequency, int frequencyInt, int index,
		string meaning, char[] similarKanjis, string[] radicals)
	{
		Kanji = kanji;
		JLPT = jlpt;
		Stroke = stroke;
		SchoolGrade = schoolGrade;
		Frequency = frequency;
		FrequencyInt = frequencyInt;
		Index = index;
		Meaning = meaning;
		SimilarKanjis = similarKanjis;
		Radicals = radicals;
	}

	public char Kanji { get; private set; }
	public string JLPT { get; private set; }
	public int Stroke { get; private set; }
	public string SchoolGrade { get; private set; }
	public int Frequency { get; private set; }
	/// <summary>
	/// Frequency bucket from 1 (rare) to 3 (common), see KanjiEntryUtils.GetFrequencyInt.
	/// </summary>
	public int FrequencyInt { get; private set; }
	public int Index { get; private set; }
	public string Meaning { get; private set; }
	public char[] SimilarKanjis { get; private set; }
	public string[] Radicals { get; private set; }
}
