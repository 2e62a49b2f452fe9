namespace Japanese
{
    /// <summary>
    /// A text where the particle は is said "wa" and へ is said "e".
    /// </summary>
    public interface IExceptionInKanaPronunciation
    {
        bool IsHaException();
        bool IsHeException();
    }
}
