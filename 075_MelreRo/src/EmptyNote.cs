/*
 * A placeholder note whose matching check accepts every other note.
 */
namespace MelreRo
{
    public record EmptyNote : IKanjiNote
    {
        #region IKanjiNote

        public string Key => "";

        #endregion

        public bool IsMatching(IKanjiNote other)
        {
            return true;
        }
    }
}
