/*
 * Process-wide facade over a notification backend. A single lazily created instance forwards every
 * interface call unchanged to a private INotificationManager, adding no checks or state of its
 * own. The backend is fixed in the private constructor, which creates a DummyNotificationManager,
 * so every call through this class ends in a no-op. On top of the interface it adds an Init
 * overload for NotificationChannelData arrays and a permission helper.
 */
using System;
using System.Linq;
using Notification.Model;

namespace Notification.Engine
{
    public class NotificationManager : INotificationManager
    {
        private static NotificationManager _instance;

        /// <summary>
        /// Created on first read and reused afterwards; the private constructor makes this the only
        /// way to obtain one.
        /// </summary>
        public static NotificationManager Instance => _instance ??(_instance = new NotificationManager());

        private readonly INotificationManager _plateformManager;

        /// <summary>
        /// The cast is required because a default interface method is not a member of the class and
        /// can only be called through the interface type.
        /// </summary>
        public void AskForPermissionIfNeeded()
        {
            ((INotificationManager)this).AskForUserPermissionIfNeeded();
        }

        public void AskForUserPermission()
        {
            _plateformManager.AskForUserPermission();
        }

        public bool HasUserConsent()
        {
            return _plateformManager.HasUserConsent();
        }

        private NotificationManager()
        {
            _plateformManager = new DummyNotificationManager();
        }

        public void Init(INotificationChannel[] channels)
        {
            _plateformManager.Init(channels);
        }

        public void Init(NotificationChannelData[] channels)
        {
            // Cast throws ArgumentNullException on a null array, and InvalidCastException during
            // ToArray if any element does not implement INotificationChannel.
            Init(channels.Cast<INotificationChannel>().ToArray());
        }

        public INotification CreateNotification(string title, string text, string smallIcon, string largeIcon, string id = null, string subtitle = null, string categoryIdentifier = null, string threadIdentifier = null, string data = null)
        {
            return _plateformManager.CreateNotification(title, text, smallIcon, largeIcon, id, subtitle, categoryIdentifier, threadIdentifier, data);
        }

        public string Schedule(INotification notification, INotificationChannel channel, DateTime fireTime)
        {
            return _plateformManager.Schedule(notification, channel, fireTime);
        }

        public void Reschedule(string id, INotification notification, INotificationChannel channel, DateTime fireTime)
        {
            _plateformManager.Reschedule(id, notification, channel, fireTime);
        }

        public void CancelNotification(string id)
        {
            _plateformManager.CancelNotification(id);
        }

        public void CancelAll()
        {
            _plateformManager.CancelAll();
        }

        public LastNotificationModel GetLastNotificationData()
        {
            return _plateformManager.GetLastNotificationData();
        }
    }
}
