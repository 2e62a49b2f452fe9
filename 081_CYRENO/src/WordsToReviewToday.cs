using System;
using Tools;

/// <summary>
/// The keys of the words picked for today's review and the local time of the pick, saved as
/// SerializableDailyCheckData (T in seconds, K the keys).
/// </summary>
public class WordsToReviewToday
{
    public readonly DateTime Time;
    public readonly string[] Keys;

    public WordsToReviewToday(DateTime time, string[] keys)
    {
        Time = time;
        Keys = keys;
    }

    public SerializableDailyCheckData ToSerializableData()
    {
        return new SerializableDailyCheckData
        {
            T = Time.ToSeconds(),
            K = Keys
        };
    }

    /// <summary>
    /// A missing daily file gives null, which makes the holder pick today's words again.
    /// </summary>
    public static WordsToReviewToday FromSerializableData(SerializableDailyCheckData data)
    {
        return data == null ? null : new WordsToReviewToday(DateTimeUtils.CreateFromSeconds(data.T), data.K);
    }
}
