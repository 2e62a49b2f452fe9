/*
 * Tracks one word's spaced-repetition history. Each review is added only once the last due date
 * has passed, and its delay is the previous delay times a multiplier from SRSData. Status flags,
 * difficulty and mastery are all derived from the history list. Only the discovery time, the
 * review offsets and the success flags are saved; loading rebuilds every delay from
 * SRSData.InitReviewDelayInSec.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;


public partial class WordToLearn
{
    public readonly string Key;
    public readonly DateTime DiscoveredDate;
    private readonly List<WordDailyRecord> _reviewHistory = new List<WordDailyRecord>();
    private readonly SRSData _srs;

    private bool _recentlyReviewed;
    /// <summary>
    /// Set for new words and by MarkAsToReviewToday, and cleared by a counted review. It adds
    /// ToReviewToday to the status only while the word is also due.
    /// </summary>
    private bool _toReviewToday;

    
    public DateTime LastReviewedDate => GetLastHistoryElement().Date;
    public int HistoryCount => _reviewHistory.Count;
    public IReadOnlyList<WordDailyRecord> GetReviewHistory() => _reviewHistory;

    public WordToLearn(string key, SRSData srs)
    {
        Key = key;
        _srs = srs;
        DiscoveredDate = DateTime.UtcNow;
        _reviewHistory = new List<WordDailyRecord>();
        _toReviewToday = true;
    }

    private WordToLearn(string key, DateTime initDueDate, List<WordDailyRecord> reviewHistory, SRSData srs)
    {
        Key = key;
        _srs = srs;
        DiscoveredDate = initDueDate;
        _reviewHistory = reviewHistory;
    }

    
    /// <summary>
    /// Returns false and adds nothing if the word is not due yet. If the last delay were 86400 and
    /// the success multiplier were 2, the new record would have a delay of 172800 seconds. The cast
    /// to long truncates fractions.
    /// </summary>
    public bool AddReview(bool success)
    {
        if (!IsElligibleToReview)
        {
            // Clearing this flag means RecentlyEarntMasteryPoint reports only on the latest
            // AddReview call.
            _recentlyReviewed = false;
            return false;
        }

        _recentlyReviewed = true;
        _toReviewToday = false;
        var reviewDate = DateTime.UtcNow;
        var lastHistory = GetLastHistoryElement();
        var successMultiplier = _srs.GetNextDueDateMultiplier(success);
        var dueDateDelay = (long) (lastHistory.ReviewDelaySec * successMultiplier);
        _reviewHistory.Add(new WordDailyRecord(reviewDate, success, dueDateDelay, _srs));
        return true;
    }

    public void MarkAsToReviewToday()
    {
        _toReviewToday = true;
    }

    public bool RecentlyEarntMasteryPoint()
    {
        return _recentlyReviewed;
    }

    public int GetMaxedMasteryPoints(bool isPrevious = false)
    {
        // With isPrevious set, the newest record is left out, which gives the mastery value from
        // before the latest review.
        return _srs.GetMaxedMasteryLevel(isPrevious ? GetMaxReviewDelaySec(true) : GetMaxReviewDelaySec(false));
    }

    private long GetMaxReviewDelaySec(bool skipLast)
    {
        // With one record and skipLast set, the range is 0 and the result is 0. Otherwise the
        // result is the largest delay among the first range records.
        var range = skipLast ? HistoryCount - 1 : HistoryCount;
        if (range <= 0) return 0;
        return _reviewHistory.Take(range).Max(t => t.ReviewDelaySec);
    }

    public DateTime GetLastDueDate()
    {
        return GetLastHistoryElement().DueDate;
    }

    public TimeSpan ReviewDeadline => GetLastDueDate() - DateTime.UtcNow;

    /// <summary>
    /// Due once the last due date is in the past, which makes the deadline negative.
    /// </summary>
    public bool IsElligibleToReview => ReviewDeadline.TotalSeconds < 0;

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so a new word counts as eligible whatever its flags are.
    /// </summary>
    public bool IsElligibleToReviewToday => IsElligibleToReview && _toReviewToday ||
                                            IsNew();

    public LearningStatus GetLearntStatus()
    {
        var status = LearningStatus.New;

        // New is replaced here, not combined: a word with history becomes Mastered or Learning.
        // The flags below are then added with OR.
        if (!IsNew())
            status = IsMastered() ? LearningStatus.Mastered : LearningStatus.Learning;

        if (IsDifficultWord()) status |= LearningStatus.Difficult;

        if (IsElligibleToReview)
        {
            status |= LearningStatus.ToReview;
            if (_toReviewToday)
                status |= LearningStatus.ToReviewToday;
        }

        return status;
    }

    public bool IsMastered()
    {
        return _srs.IsMastered(GetMaxReviewDelaySec(false));
    }

    public LearningStatus GetHighestPriorityLearnStatus()
    {
        var status = GetLearntStatus();

        // Picks a single status by fixed priority: New, ToReviewToday, Difficult, Mastered,
        // Learning, ToReview.
        if (status.HasFlag(LearningStatus.New))
            return LearningStatus.New;
        if (status.HasFlag(LearningStatus.ToReviewToday))
            return LearningStatus.ToReviewToday;
        if (status.HasFlag(LearningStatus.Difficult))
            return LearningStatus.Difficult;
        if (status.HasFlag(LearningStatus.Mastered))
            return LearningStatus.Mastered;
        if (status.HasFlag(LearningStatus.Learning))
            return LearningStatus.Learning;
        if (status.HasFlag(LearningStatus.ToReview))
            return LearningStatus.ToReview;

        return status;
    }

    public bool IsNew()
    {
        return HistoryCount == 0;
    }

    public bool IsDifficultWord()
    {
        // Needs at least 3 reviews. Of the last 6, the word is difficult when failures + 1 is at
        // least the number of successes. With 2 failures and 4 successes, 3 >= 4 is false. With 3
        // failures and 3 successes, 4 >= 3 is true.
        if (_reviewHistory.Count <= 2) return false;

        var lastHistory = _reviewHistory.TakeLast(6);
        return lastHistory.Count(h => !h.Success) + 1 >= lastHistory.Count(h => h.Success);
    }

    public WordDailyRecord GetDailyRecord(int index)
    {
        // Returns null past the end. A negative index is not checked here.
        if (index >= HistoryCount) return null;
        return _reviewHistory[index];
    }

    // Serialized data
    public SerializableWordWithDueDate ToSerializableData()
    {
        return new SerializableWordWithDueDate
        {
            K = Key,
            I = DiscoveredDate.ToSeconds(),
            T = _reviewHistory.Select(h => (long) (h.Date - DiscoveredDate).TotalSeconds).ToArray(),
            S = _reviewHistory.Select(h => h.Success).ToArray()
        };
    }

    public static WordToLearn FromSerializableData(SerializableWordWithDueDate serializableWord, SRSData srs)
    {
        var reviewHistory = new List<WordDailyRecord>();

        // If either array is null or their lengths differ, the word loads with an empty history
        // and so counts as new.
        if (serializableWord.T != null && serializableWord.S != null &&
            serializableWord.S.Length == serializableWord.T.Length)
        {
            var count = serializableWord.T.Length;
            var dueDateDelay = srs.InitReviewDelayInSec;

            for (var dayIndex = 0; dayIndex < count; ++dayIndex)
            {
                var date = DateTimeUtils.CreateFromSeconds(serializableWord.T[dayIndex] + serializableWord.I);
                var success = serializableWord.S[dayIndex];
                // Replays the same multiplier chain as AddReview, starting from the initial delay,
                // so loaded delays match those built live.
                dueDateDelay = (long) (srs.GetNextDueDateMultiplier(success) * dueDateDelay);
                reviewHistory.Add(new WordDailyRecord(date, success, dueDateDelay, srs));
            }
        }

        return new WordToLearn(serializableWord.K, DateTimeUtils.CreateFromSeconds(serializableWord.I), reviewHistory,
            srs);
    }
}
