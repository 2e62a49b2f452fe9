using System;

/// <summary>
/// Where a word stands in the spaced repetition; a word can be in several at once.
/// </summary>
[Flags]
public enum LearningStatus
{
    NotDiscovered = 1 << 0,
    New = 1 << 1,
    Learning = 1 << 2,
    Difficult = 1 << 3,
    Mastered = 1 << 4,
    ToReview = 1 << 5,
    ToReviewToday = 1 << 6
}
