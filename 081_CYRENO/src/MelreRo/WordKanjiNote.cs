using Japanese;
using Tools.Interfaces;

namespace MelreRo
{
    /// <summary>
    /// A note showing a whole word (its text), matched with the other notes of the same word key.
    /// </summary>
    public record WordKanjiNote(string Key, string Text, string Reading, string SecondaryReading) : IKanjiNote, IText, IReading
    {
        public bool IsMatching(IKanjiNote other)
        {
            // Intruders skip key comparison and can only be dropped on the garbage target.
            if (this.IsIntruder())
            {
                return other is Garbage;
            }
            return other.Key == this.Key;
        }
    }
}
