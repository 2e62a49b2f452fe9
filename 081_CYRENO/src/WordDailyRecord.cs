using System;


/// <summary>
/// One review; FloatMasteryLevel is fixed when the record is made and is 0 without SRS data.
/// </summary>
public class WordDailyRecord
{
    public readonly DateTime Date;
    public readonly bool Success;
    public readonly long ReviewDelaySec;
    public readonly float FloatMasteryLevel;

    /// <summary>
    /// When the next review is due: the review date plus its delay.
    /// </summary>
    public DateTime DueDate => Date.AddSeconds(ReviewDelaySec);

    public WordDailyRecord(DateTime date, bool success, long reviewDelaySec, SRSData srs)
    {
        Date = date;
        Success = success;
        ReviewDelaySec = reviewDelaySec;
        FloatMasteryLevel = srs == null ? 0 : srs.GetFloatMasteryLevel(reviewDelaySec);
    }
}
