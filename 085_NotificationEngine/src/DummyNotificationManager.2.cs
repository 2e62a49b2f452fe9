/*
 * Stands in as a platform backend that accepts every notification call and does nothing: void
 * methods are empty, and queries return null, false or an empty string, so callers get no
 * scheduled notifications and no stored data.
 */
using System;
using Notification.Model;

namespace Notification.Engine
{
    class DummyNotificationManager: INotificationManager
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

        public INotification CreateNotification( string title, string text, string smallIcon, string largeIcon,  string id = null, string subtitle = null, string categoryIdentifier = null, string threadIdentifier = null, string data = null)
        {
            // The interface is a reference type, so this yields null, and callers get no
            // notification object.
            return default(INotification);
        }

        public LastNotificationModel GetLastNotificationData()
        {
            return null;
        }

        public bool HasUserConsent()
        {
            // Reporting no consent makes AskForUserPermissionIfNeeded always call the empty
            // AskForUserPermission.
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
