using System.Linq;

namespace Japanese
{
    /// <summary>
    /// A word and its furigana text ("食[た]べる"); the reading is the kana the furigana spells. A
    /// second furigana text, when the word has one, gives its other reading.
    /// </summary>
    public class JapaneseWord : IExceptionInKanaPronunciation, IReading
    {
        public readonly string Word;
        public readonly string Furigana;
        private readonly string _secondaryFurigana;

        public JapaneseWord(string word, string furigana, string secondaryFurigana = null)
        {
            Word = word;
            Furigana = furigana;
            _secondaryFurigana = secondaryFurigana;
        }

        public string Reading => FuriganaUtils.GetReading(Word, Furigana);

        /// <summary>
        /// Null when the word has a single reading.
        /// </summary>
        public string SecondaryReading => string.IsNullOrEmpty(_secondaryFurigana) ? null : FuriganaUtils.GetReading(Word, _secondaryFurigana);

        public string Romanji => Reading.GetRomanji();

        public bool HasKanji => Word.Any(c => c.IsKanji());

        public bool IsKatakanaWord => Word.IsFullKatakana();

        public bool IsSingleKanjiWord => Word.Length == 1 && Word[0].IsKanji();

        public bool IsFullKanjiWord => Word.Length > 0 && Word.All(c => c.IsKanji());

        public bool IsReadingSameAsWord => Reading == Word;

        public bool IsEqualTo(string word) => Word == word;

        /// <summary>
        /// The word with its furigana laid out above the kanji, or the word alone. A plain word has no
        /// colour of its own: withColor is for the entries built on it.
        /// </summary>
        public string ToDisplayString(bool furigana, bool withColor = false)
        {
            if (!furigana || string.IsNullOrEmpty(Furigana)) return Word;
            return FuriganaUtils.FormatAllFurigana(Furigana);
        }

        /// <summary>
        /// The particle は, and the greetings that end with it, are said "wa".
        /// </summary>
        public bool IsHaException()
        {
            var reading = Reading;
            return reading == "は" || reading == "では" || reading == "には" || reading.EndsWith("にちは") || reading.EndsWith("ばんは");
        }

        /// <summary>
        /// The particle へ is said "e".
        /// </summary>
        public bool IsHeException() => Reading == "へ";

        public static implicit operator string(JapaneseWord word) => word?.Word;
    }
}
