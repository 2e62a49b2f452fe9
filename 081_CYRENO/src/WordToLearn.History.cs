/// <summary>
/// The last review of the word. A word never reviewed has none: it gets a seed record, due at
/// its discovery date, with the first review delay (the delay the first review multiplies, as
/// FromSerializableData replays it) and no mastery.
/// </summary>
public partial class WordToLearn
{
    public WordDailyRecord GetLastHistoryElement()
    {
        if (_reviewHistory.Count > 0)
        {
            return _reviewHistory[_reviewHistory.Count - 1];
        }

        long initDelaySec = _srs.InitReviewDelayInSec;
        return new WordDailyRecord(DiscoveredDate.AddSeconds(-initDelaySec), true, initDelaySec, null);
    }
}
