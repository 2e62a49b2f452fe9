/*
 * Keeps two scheduled review notifications, a main one and a reminder. Each has a fixed id, so
 * every reschedule first cancels the old pair. Start cancels leftovers and again cancels both
 * whenever the option is switched off. It also recomputes the pair after due-date changes,
 * throttled to the end of frame, and once immediately. The default times are one and two days
 * after session start; when no words are due today, the main notification may follow the closest
 * future due date instead.
 */
using Notification.Engine;
using Notification.Model;
using System;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

public class SmartTestNotificationHandler : MonoBehaviour
{
    private const string Id = "smartTest";
    private const string IdReminder = "smartTestReminder";

    [SerializeField] private NotificationChannelData _channel;
    [SerializeField] private LearningWordsSaveDataHolder _wordSavedData;
    [SerializeField] private GameText _title;
    [SerializeField] private GameText _message;
    [SerializeField] private GameText _messageWithWord;

    /// <summary>
    /// Captured once at Start, so the one- and two-day times count from session start, not from the
    /// moment of rescheduling.
    /// </summary>
    private DateTime _startSessionDateTime;

    private void Start()
    {
        _startSessionDateTime = DateTime.Now;
        CancelPreviousNotifications();

        NotificationOptions.Instance.SmartTest.Property
            .Where(s => !s)
            .Subscribe(_ =>
            {
                CancelPreviousNotifications();
            }).AddTo(gameObject);

        _wordSavedData.OnDueDateChanged.
            ThrottleFrame(0, FrameCountType.EndOfFrame).
            Subscribe(_ =>
            {
                OnDueDateChanged();
            }).AddTo(gameObject);

        OnDueDateChanged();
    }

    private void CancelPreviousNotifications()
    {
        NotificationManager.Instance.CancelNotification(Id);
        NotificationManager.Instance.CancelNotification(IdReminder);
    }

    private void OnDueDateChanged()
    {
        CancelPreviousNotifications();

        int wordsToReview = _wordSavedData.GetWordsToReviewTodayTotalCount();
        const int DaysForNotification = 1;
        const int DaysForReminder = 2;
        DateTime date1 = _startSessionDateTime.Add(TimeSpan.FromDays(DaysForNotification));
        DateTime date2 = _startSessionDateTime.Add(TimeSpan.FromDays(DaysForReminder));
        // Nothing is due today. If no due date exists (default) or it is already past, both
        // notifications use the generic message. Otherwise the main one fires at that due date in
        // local time, naming the closest word, and the reminder keeps the two-day time.
        if (wordsToReview == 0)
        {
            DateTime dateTime = _wordSavedData.GetClosestDueDateUtc();
            if (dateTime == default || dateTime <= DateTime.UtcNow)
            {
                ScheduleNofication(Id, date1, null);
                ScheduleNofication(IdReminder, date2, null);
                return;
            }

            DictionaryEntry word = _wordSavedData.GetClosestWordToReview();
            ScheduleNofication(Id, dateTime.ToLocalTime(), word);
            ScheduleNofication(IdReminder, date2, word);
            return;
        }

        DictionaryEntry closestWordToReview = _wordSavedData.GetClosestWordToReview();
        ScheduleNofication(Id, date1, closestWordToReview);
        ScheduleNofication(IdReminder, date2, closestWordToReview);
    }

    private void ScheduleNofication(string id, DateTime fireTime, DictionaryEntry word)
    {
        // Checked on each call, so with the option off nothing is scheduled even though the old
        // pair was already cancelled.
        if (!NotificationOptions.Instance.SmartTest.Value)
        {
            return;
        }

        // Past times are skipped. For example, after a session of more than a day, start plus one
        // day is already past, so only the reminder is scheduled.
        if (fireTime <= DateTime.Now)
        {
            return;
        }

        INotification notification = NotificationManager.Instance.CreateNotification((string)_title, GetNotificationMessage(word), "icon_0", "icon_1", id, null, null, null, id);
        NotificationManager.Instance.Schedule(notification, _channel, fireTime);
    }

    private string GetNotificationMessage(DictionaryEntry word)
    {
        if (word == null)
        {
            return (string)_message;
        }

        // Puts the word's written form in place of the #VALUE placeholder.
        return _messageWithWord.Replace("#VALUE", word.Word.Word);
    }
}
