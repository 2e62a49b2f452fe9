/*
 * Keeps two local notifications scheduled from the word-review data: a main one and a reminder. At
 * start, and after each due-date change (collapsed to one call per frame), both are cancelled and
 * rescheduled. Turning the option off cancels them, and scheduling is skipped while the option is
 * off. Fire times are measured from when this component started, not from the moment of the
 * change.
 */
using System;
using Notification.Engine;
using Notification.Model;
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
    /// Taken once in Start; both fixed fire times are offsets of one and two days from it.
    /// </summary>
    private DateTime _startSessionDateTime;

    private void Start()
    {
        _startSessionDateTime = DateTime.Now;
        CancelPreviousNotifications();
        NotificationOptions.Instance.SmartTest.Property.Where(s => !s)
            .Subscribe(_ => CancelPreviousNotifications()).AddTo(gameObject); 
        _wordSavedData.OnDueDateChanged.ThrottleFrame(0, FrameCountType.EndOfFrame).Subscribe(_ => OnDueDateChanged()).AddTo(gameObject);
        // Schedules immediately instead of waiting for the first change event.
        OnDueDateChanged();
    }

    private void CancelPreviousNotifications()
    {
        NotificationManager.Instance.CancelNotification(Id);
        NotificationManager.Instance.CancelNotification(IdReminder);
    }

    private void OnDueDateChanged()
    {
        // Cancelling first means each call leaves at most the two newly scheduled ids.
        CancelPreviousNotifications();
        var wordsToReviewToday = _wordSavedData.GetWordsToReviewTodayTotalCount();
        var nextDay = _startSessionDateTime.Add(TimeSpan.FromDays(1));
        var nextDayPlusOne = _startSessionDateTime.Add(TimeSpan.FromDays(2));
        DictionaryEntry word;

        if (wordsToReviewToday == 0)
        {
            var closestDueDate = _wordSavedData.GetClosestDueDateUtc();   
            // A missing due date (the default value) or one already past gives generic messages
            // one and two days after session start.
            if (closestDueDate == default || closestDueDate <= DateTime.UtcNow)
            {
                ScheduleNofication(Id, nextDay, null);
                ScheduleNofication(IdReminder, nextDayPlusOne, null);
            }
            else
            {
                word = _wordSavedData.GetClosestWordToReview();
                // A future due date fires the main notification at that moment converted to local
                // time; the reminder keeps the two-day offset.
                ScheduleNofication(Id, closestDueDate.ToLocalTime(), word);
                ScheduleNofication(IdReminder, nextDayPlusOne, word);
            }
        }
        else
        {
            // Words already due today give a message naming the closest word, sent one day after
            // session start.
            word = _wordSavedData.GetClosestWordToReview();
            ScheduleNofication(Id, nextDay, word);
            ScheduleNofication(IdReminder, nextDayPlusOne, word);
        }
    }
    
    private void ScheduleNofication(string id, DateTime fireTime, DictionaryEntry word)
    {
        if (!NotificationOptions.Instance.SmartTest.Value) return;
        // Past fire times are dropped, so a session left open for more than a day schedules
        // nothing for the one-day slot.
        if (fireTime <= DateTime.Now) return;

        INotification notification = NotificationManager.Instance.CreateNotification((string)_title,
            GetNotificationMessage(word), "icon_0",
            "icon_1", id, null, null, null, id);

        NotificationManager.Instance.Schedule(notification, _channel, fireTime);
    }

    private string GetNotificationMessage(DictionaryEntry word)
    {
        // A default entry means there is no word, so the plain message is used; otherwise the
        // #VALUE placeholder is replaced by the word's text.
        if (word == default)
        {
            return _message;
        }
        else
        {
            return _messageWithWord.Replace("#VALUE", word.Word.Word);
        }
    }
}
