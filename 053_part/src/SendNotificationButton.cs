/*
 * Button whose click builds a notification from its fields and schedules it on a channel after a
 * delay.
 */
using Notification.Engine;
using System;
using UITools;

public partial class SendNotificationButton : BasicButton
{
    public SendNotificationButton()
    {
        _delaySeconds = 120;
    }

    protected override void ClickAction()
    {
        var notification = NotificationManager.Instance.CreateNotification(
            _title, _text, _smallIcon, _largeIcon, null, null, null, null, null );

        // Due time is the local DateTime.Now at click plus the delay, two minutes by default.
        NotificationManager.Instance.Schedule(notification, _channel, DateTime.Now.AddSeconds(_delaySeconds));
    }
}
