/*
 * A note carrying the intruder key, which matches exactly those notes whose key is that same key.
 */
namespace MelreRo
{
    public record Garbage : IKanjiNote
    {
        public const string GarbageKey = "garbage";

        #region IKanjiNote

        public string Key => GarbageKey;

        #endregion

        public bool IsMatching(IKanjiNote other)
        {
            return other.IsIntruder();
        }
    }
}
