/*
 * Exposes one shared notification manager that passes every call to a backend INotificationManager
 * chosen in its private constructor, here the do-nothing DummyNotificationManager. Callers use
 * Instance, call Init with their channels, then create, schedule, reschedule or cancel
 * notifications through it. Each call goes straight through and returns the backend's result
 * unchanged.
 */
using System;
using System.Linq;
using Notification.Model;

namespace Notification.Engine
{
    public class NotificationManager: INotificationManager
    {
        private static NotificationManager _instance;
        
        /// <summary>
        /// The instance is created on first access and reused afterwards.
        /// </summary>
        public static NotificationManager Instance => _instance ?? (_instance = new NotificationManager());

        /// <summary>
        /// Default interface members can be reached only through the interface type, hence the
        /// cast.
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

        private readonly INotificationManager _plateformManager;

        /// <summary>
        /// Private, so Instance is the only way to obtain a manager.
        /// </summary>
        private NotificationManager()
        {
            _plateformManager = new DummyNotificationManager();
        }

        public void Init(INotificationChannel[] channels)
        {
            _plateformManager.Init(channels);
        }
        
        /// <summary>
        /// Cast checks each element when ToArray runs and throws InvalidCastException for any
        /// element that is not an INotificationChannel. A null array throws ArgumentNullException.
        /// </summary>
        public void Init(NotificationChannelData[] channels)
        {
            Init(channels.Cast<INotificationChannel>().ToArray());
        }

        public INotification CreateNotification(string title, string text, string smallIcon, string largeIcon,  string id = null, string subtitle = null, string categoryIdentifier = null, string threadIdentifier = null, string data = null)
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
