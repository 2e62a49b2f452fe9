namespace MelreRo
{
    public static class KanjiNoteExtensions
    {
        public static int GetNumberOfNotes(this IKanjiNote kanjiNotes)
        {
            if (kanjiNotes is StackedKanjiNote skn)
            {
                // Stacks count their leaves recursively, but only the first two inner notes are
                // read.
                return GetNumberOfNotes(skn.KanjiNotes[0]) + GetNumberOfNotes(skn.KanjiNotes[1]);
            }

            return 1;
        }

        public static bool IsIntruder(this IKanjiNote kanjiNote)
        {
            return kanjiNote.Key == Garbage.GarbageKey;
        }
    }
}
