/*
 * Logs an analytics event when the app is opened from a local notification. At start, and each
 * time the focus/pause observable emits false, it reads the last notification from the
 * notification manager. It drops null or already-handled entries. Otherwise it logs the entry at
 * once, or through a coroutine if analytics is not running yet.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace Notification.View
{
    internal sealed class LocalNotificationLogger : MonoBehaviour
    {
        private const string EventName = "LocalNotificationOpened";

        private Notification.Model.LastNotificationModel _previousNotification;

        private void Start()
        {
            Tools.MonoSingleton<Tools.ApplicationFocusEventsHandler>.Instance
                .OnApplicationLooseFocusOrPauseObservable
                .Where(pause => !pause)
                .Subscribe(_ => CheckLastNotification())
                .AddTo(gameObject);

            CheckLastNotification();
        }

        private void CheckLastNotification()
        {
            var n= Notification.Engine.NotificationManager.Instance.GetLastNotificationData();
            LogNotificationOpenedIfNeeded(n);
        }

        private void LogNotificationOpenedIfNeeded(Notification.Model.LastNotificationModel lastNotification)
        {
            // An entry counts as already handled only when both Id and Data equal the previous
            // one, so the same notification read twice is logged once.
            if (lastNotification == null
                || (_previousNotification != null &&
                    _previousNotification.Id == lastNotification.Id &&
                    _previousNotification.Data == lastNotification.Data))
                return;

            if (Analytics.AnalyticsManager.Instance.IsInitAndPlatformRunning)
                LogNotificationOpened(lastNotification);
            else
            {
                StartCoroutine(LogNotificationWhenAnalyticsReady(lastNotification));
            }
            // Recorded before any deferred log finishes, so a check during the wait does not start
            // a second coroutine.
            _previousNotification = lastNotification;
        }

        private IEnumerator LogNotificationWhenAnalyticsReady(Notification.Model.LastNotificationModel lastNotification)
        {
            // Polls once per frame with no timeout.
            while (!Analytics.AnalyticsManager.Instance.IsInitAndPlatformRunning)
                yield return null;
            LogNotificationOpened(lastNotification);
        }

        private void LogNotificationOpened(Notification.Model.LastNotificationModel lastNotification)
        {
            Analytics.AnalyticsManager.CurrentPlatform.LogEvent(
                EventName, GetDataToLogFromNotification(lastNotification));
        }

        private string GetDataToLogFromNotification(Notification.Model.LastNotificationModel lastNotification)
        {
            int id;
            // For Id "42" the Data is logged; for Id "promo" the Id itself is logged.
            return int.TryParse(lastNotification.Id, out id) ? lastNotification.Data : lastNotification.Id;
        }
    }
}
