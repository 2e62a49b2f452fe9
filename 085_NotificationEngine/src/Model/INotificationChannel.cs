namespace Notification.Model
{
    /// <summary>
    /// A channel notifications are scheduled on; set up once through Init.
    /// </summary>
    public interface INotificationChannel
    {
    }
}
