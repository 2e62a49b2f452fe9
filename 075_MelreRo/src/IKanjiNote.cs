/*
 * A matchable note: its key and a test against another note.
 */
namespace MelreRo
{
    public interface IKanjiNote
    {
        string Key { get; }

        bool IsMatching(IKanjiNote other);
    }
}
