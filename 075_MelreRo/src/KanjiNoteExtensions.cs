/*
 * Counts the single notes inside a note by recursing into the first two entries of stacked notes,
 * and tests a note for the intruder key.
 */
namespace MelreRo
{
    public static class KanjiNoteExtensions
    {
        public static int GetNumberOfNotes(this IKanjiNote kanjiNotes)
        {
            if (kanjiNotes is StackedKanjiNote stackedNote)
            {
                return GetNumberOfNotes(stackedNote.KanjiNotes[0]) + GetNumberOfNotes(stackedNote.KanjiNotes[1]);
            }

            return 1;
        }

        public static bool IsIntruder(this IKanjiNote kanjiNote)
        {
            return kanjiNote.Key == Garbage.GarbageKey;
        }
    }
}
