/*
 * Stands in for a real platform notification backend. Every member does nothing and returns null,
 * false or an empty string, so callers of the manager run without scheduling anything.
 * NotificationManager's constructor creates this as its only backend.
 */
using Notification.Model;
using System;

namespace Notification.Engine
{
    class DummyNotificationManager : INotificationManager
    {
        public void AskForUserPermission()
        {
        }

        public void CancelAll()
        {
        }

        public void CancelNotification(string id)
        {
        }

        public INotification CreateNotification(string title, string text, string smallIcon, string largeIcon, string id = null, string subtitle = null, string categoryIdentifier = null, string threadIdentifier = null, string data = null)
        {
            return null;
        }

        public LastNotificationModel GetLastNotificationData()
        {
            return null;
        }

        public bool HasUserConsent()
        {
            // Returning false means the interface's AskForUserPermissionIfNeeded always goes on to
            // call AskForUserPermission, which is a no-op here.
            return false;
        }

        public void Init(INotificationChannel[] channels)
        {
        }

        public void Reschedule(string id, INotification notification, INotificationChannel channel, DateTime fireTime)
        {
        }

        public string Schedule(INotification notification, INotificationChannel channel, DateTime fireTime)
        {
            return string.Empty;
        }
    }
}
