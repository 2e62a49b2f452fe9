namespace Notification.Model
{
    /// <summary>
    /// A notification built by the platform backend, to be scheduled on a channel.
    /// </summary>
    public interface INotification
    {
    }
}
