/*
 * An exercise asking for a dictionary entry's reading. The expected answer is that reading, and
 * the description key depends on whether the word is a katakana word.
 */
using TextTools;
using Tools;

public class WriteEntryReadingExercice : TextAnswerBasedExercice
{
    public readonly DictionaryEntry Entry;

    protected override string CorrectAnswer => Entry.Word.Reading.ToString();
    readonly bool _isHiragana;

    protected override string DescriptionKey => TestDescriptions.GetWriteWordReadingKey(_isHiragana);

    public WriteEntryReadingExercice(DictionaryEntry entry) : base(entry, true)
    {
        Entry = entry;
        _isHiragana = !entry.Word.IsKatakanaWord;
    }
}
