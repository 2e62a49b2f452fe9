/*
 * Contract for a notification backend: set up channels, build and schedule notifications, cancel
 * them, read the last notification's data and handle user permission.
 */
using System;
using Notification.Model;

namespace Notification.Engine
{
    public interface INotificationManager
    {
        void Init(INotificationChannel[] channels);

        INotification CreateNotification(string title, string text, string smallIcon, string largeIcon, string id = null,
            string subtitle = null, string categoryIdentifier = null, string threadIdentifier = null,
            string data = null);

        string Schedule(INotification notification, INotificationChannel channel, DateTime fireTime);

        void Reschedule(string id, INotification notification, INotificationChannel channel, DateTime fireTime);

        void CancelNotification(string id);

        void CancelAll();

        LastNotificationModel GetLastNotificationData();

        void AskForUserPermission();

        bool HasUserConsent();

        /// <summary>
        /// This default interface method is inherited by every implementer without code of its own.
        /// It asks only when HasUserConsent returns false, and callers need a reference typed as
        /// the interface to reach it.
        /// </summary>
        void AskForUserPermissionIfNeeded()
        {
            if (HasUserConsent())
                return;
            AskForUserPermission();
        }
    }
}
