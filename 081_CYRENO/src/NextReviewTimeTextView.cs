/*
 * Shows a countdown to the earliest review deadline in the learning data and keeps it updated
 * while enabled. On enable it writes the starting text. If the deadline is not already past, it
 * also starts a timer whose tick rate depends on how far away the deadline is. Disabling disposes
 * the timer.
 */
using System;
using Localization;
using Tools;
using TextTools;
using UniRx;
using UnityEngine;

public class NextReviewTimeTextView : BasicText
{
    private const string LocalizationKey = "Screen/Book/NextReviewIn";

    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
    [SerializeField] private LanguageVariable _currentLanguage;

    private CompositeDisposable _disposable;

    private void OnEnable()
    {
        // Drops any timer left over from an earlier enable.
        if (_disposable != null) _disposable.Dispose();

        var nextReviewDuration = GetNextReviewDuration();
        SetText(GetText(nextReviewDuration));

        // A negative duration leaves the text empty and starts no timer.
        if (nextReviewDuration.TotalSeconds < 0) return;

        _disposable = new CompositeDisposable();
        CreateCountDownObservable(nextReviewDuration).Subscribe(dt => { SetText(GetText(dt)); })
            .AddTo(_disposable);
    }

    private void OnDisable()
    {
        if (_disposable != null) _disposable.Dispose();

        _disposable = null;
    }

    private IObservable<TimeSpan> CreateCountDownObservable(TimeSpan duration)
    {
        TimeSpan period;
        // Ticks every second when the deadline is up to 60 minutes away, every minute up to 24
        // hours, and otherwise every hour. For example, 90 minutes ticks each minute.
        if (duration.TotalMinutes <= 60)
        {
            period = TimeSpan.FromSeconds(1);
        }
        else if (duration.TotalHours <= 24)
        {
            period = TimeSpan.FromMinutes(1);
        }
        else
        {
            period = TimeSpan.FromHours(1);
        }

        // The first tick fires at once, and tick x shows the starting duration minus x periods.
        // For example, 3 minutes shows 3:00, then 2:59, and so on. It stops before any negative
        // value, and the deadline is not read again while running.
        return Observable.Timer(TimeSpan.FromSeconds(0), period)
            .Select(x => duration - period.Multiply(x))
            .TakeWhile(t => t.TotalSeconds >= 0);
    }

    private TimeSpan GetNextReviewDuration()
    {
        return _wordsDueDate.GetClosestReviewDeadline();
    }

    private string GetText(TimeSpan timeSpan)
    {
        if (timeSpan.TotalSeconds < 0) return "";

        // The localized text must contain #VALUE, which is replaced by the formatted remaining
        // time.
        return new LocalizedString(LocalizationKey).Replace(
            "#VALUE", timeSpan.ToLocalizedString(_currentLanguage.Value));
    }
}
