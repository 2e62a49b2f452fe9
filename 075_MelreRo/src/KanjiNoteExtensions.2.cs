/*
 * Counts the leaf notes in a stacked note by recursively summing its first two children, and
 * treats a note as an intruder when its key equals "garbage".
 */
namespace MelreRo
{
    public static class KanjiNoteExtensions
    {
        public static int GetNumberOfNotes(this IKanjiNote kanjiNotes)
        {
            if (kanjiNotes is StackedKanjiNote stacked)
            {
                return stacked.KanjiNotes[0].GetNumberOfNotes() + stacked.KanjiNotes[1].GetNumberOfNotes();
            }

            return 1;
        }

        public static bool IsIntruder(this IKanjiNote kanjiNote)
        {
            return kanjiNote.Key == "garbage";
        }
    }
}
