using UnityEngine;

namespace Notification.Model
{
    /// <summary>
    /// Channel asset given to NotificationManager.Init and Schedule.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Notifications/Channel")]
    public class NotificationChannelData : ScriptableObject, INotificationChannel
    {
    }
}
