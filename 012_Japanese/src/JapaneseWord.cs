namespace Japanese
{
    /// <summary>
    /// A word and its furigana text ("食[た]べる"); the reading is the kana the furigana spells.
    /// </summary>
    public class JapaneseWord
    {
        public readonly string Word;
        public readonly string Furigana;

        public JapaneseWord(string word, string furigana)
        {
            Word = word;
            Furigana = furigana;
        }

        public string Reading => FuriganaUtils.GetReading(Word, Furigana);
    }
}
