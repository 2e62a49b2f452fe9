/// <summary>
/// Kind of a kanji reading, from the OnKun column of the kanji reading table.
/// </summary>
public enum KanjiReadingType
{
	Kun,
	On,
	Special
}
