/*
 * Declares what a notification backend offers: setup with channels, creating, scheduling,
 * rescheduling and cancelling notifications, reading the last notification data, and the user
 * permission checks.
 */
using System;
using Notification.Model;

namespace Notification.Engine
{
    public interface INotificationManager
    {
        void Init(INotificationChannel[] channels);
        INotification CreateNotification(string title, string text, string smallIcon, string largeIcon, string id = null, string subtitle = null, string categoryIdentifier = null, string threadIdentifier = null, string data = null);
        string Schedule(INotification notification, INotificationChannel channel, DateTime fireTime);
        void Reschedule(string id, INotification notification, INotificationChannel channel, DateTime fireTime);
        void CancelNotification(string id);
        void CancelAll();
        LastNotificationModel GetLastNotificationData();
        void AskForUserPermission();
        bool HasUserConsent();
        
        /// <summary>
        /// This default interface member asks for permission only when HasUserConsent reports none,
        /// so implementers get it without writing it.
        /// </summary>
        void AskForUserPermissionIfNeeded()
        {
            if(HasUserConsent())
                return;
            
            AskForUserPermission();
        }
    }
}
