/// <summary>
/// Contains the description of tests.
/// </summary>
public static class TestDescriptions
{
    /// <summary>
    /// Each constant is a text key passed to question statements as their description, not the
    /// description text itself.
    /// </summary>
    public const string Particle = "Test/Description/Particle";
    public const string SentenceOrder = "Test/Description/SentenceOrder";
    public const string WordFromImage = "Test/Description/WordFromImage";
    public const string SelectWord = "Test/Description/SelectWord";
    public const string SelectKatakanaReading = "Test/Description/SelectKatakanaReading";
    public const string SelectHiraganaReading = "Test/Description/SelectHiraganaReading";
    /// <summary>
    /// Both write-reading keys use the Exercice/WordReading path rather than Test/Description.
    /// </summary>
    public const string WriteKatakanaReading = "Exercice/WordReading/Katakana/Description";
    public const string WriteHiaraganaReading = "Exercice/WordReading/Hiragana/Description";
    public const string KatakanaReadingFromContext = "Test/Description/WriteKatakanaWordReadingFromContext";
    public const string HiraganaReadingFromContext = "Test/Description/WriteHiraganaWordReadingFromContext";


    public static string GetReadingFromContextKey(bool isHiragana)
    {
        return isHiragana ? HiraganaReadingFromContext : KatakanaReadingFromContext;
    }


    /// <summary>
    /// Callers pass !entry.Word.IsKatakanaWord, so any word not flagged katakana, kanji words
    /// included, gets the hiragana key.
    /// </summary>
    public static string GetWriteWordReadingKey(bool isHiragana)
    {
        return isHiragana ? WriteHiaraganaReading : WriteKatakanaReading;
    }


    /// <summary>
    /// Used by the reading multiple choice questions with the same negated katakana flag, so only
    /// katakana words get SelectKatakanaReading.
    /// </summary>
    public static string ChooseMissingWordReadingKey(bool isHiragana)
    {
        return isHiragana ? SelectHiraganaReading : SelectKatakanaReading;
    }
}
