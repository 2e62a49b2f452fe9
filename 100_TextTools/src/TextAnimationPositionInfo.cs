namespace TextTools
{
    /// <summary>
    /// Inclusive range of visible-character indexes. Record equality means identical ranges with
    /// the same animation share one start-time entry.
    /// </summary>
    public record TextAnimationPositionInfo(
        int FirstCharIndex,
        int LastCharIndex,
        TextAnimationData Animation);
}
