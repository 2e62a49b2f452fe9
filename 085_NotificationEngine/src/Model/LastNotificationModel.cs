namespace Notification.Model
{
    /// <summary>
    /// The notification the app was last opened from: its id and the data it carried.
    /// </summary>
    public class LastNotificationModel
    {
        public string Id { get; set; }

        public string Data { get; set; }
    }
}
