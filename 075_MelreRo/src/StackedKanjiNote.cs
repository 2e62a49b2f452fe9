using System.Linq;

namespace MelreRo
{
    /// <summary>
    /// Notes matched together on one slot; stacks can hold stacks.
    /// </summary>
    public record StackedKanjiNote(IKanjiNote[] KanjiNotes) : IKanjiNote
    {
        #region IKanjiNote

        // Every note of a stack shares the key it was matched on.
        public string Key => KanjiNotes[0].Key;

        #endregion

        public bool IsMatching(IKanjiNote other)
        {
            return other.Key == Key;
        }

        public bool Countains(IKanjiNote note)
        {
            return KanjiNotes.Any(n => Equals(n, note) || (n is StackedKanjiNote s && s.Countains(note)));
        }
    }
}
