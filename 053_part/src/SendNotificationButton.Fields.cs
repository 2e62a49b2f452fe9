using Notification.Model;
using UnityEngine;

/// <summary>
/// The serialized half of the debug send button: what the notification shows and when it fires.
/// </summary>
public partial class SendNotificationButton
{
    [SerializeField]
    private int _delaySeconds;

    [SerializeField]
    private string _title;

    [SerializeField]
    private string _text;

    [SerializeField]
    private string _smallIcon;

    [SerializeField]
    private string _largeIcon;

    [SerializeField]
    private NotificationChannelData _channel;
}
