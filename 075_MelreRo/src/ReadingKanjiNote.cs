/*
 * A reading note whose text doubles as its reading and whose secondary reading is null. It matches
 * by the same intruder and key rules as the other notes.
 */
using Japanese;
using Tools.Interfaces;

namespace MelreRo
{
    public record ReadingKanjiNote(string Key, string Text) : IKanjiNote, IText, IReading
    {
        #region IReading

        public string Reading => Text;

        public string SecondaryReading => null;

        #endregion

        public bool IsMatching(IKanjiNote other)
        {
            if (this.IsIntruder())
            {
                return other is Garbage;
            }
            return other.Key == this.Key;
        }
    }
}
