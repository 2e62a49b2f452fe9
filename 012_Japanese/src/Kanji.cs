/*
 * A single kanji, stored as a one-character JapaneseCharacter value.
 */
namespace Japanese
{
    public class Kanji : JapaneseCharacter
    {
        public Kanji(char value) : base(value.ToString())
        {
        }
    }
}
