namespace Japanese
{
    /// <summary>
    /// Something about one Japanese word, such as a test question on it.
    /// </summary>
    public interface IJapaneseWordRelated
    {
        IJapaneseWordWithMeaning JapaneseWord { get; }
    }
}
