/*
 * Button whose click calls CancelAll on the shared NotificationManager instance.
 */
using Notification.Engine;
using UITools;

public class CancelAllNotificationButton : BasicButton
{
    protected override void ClickAction()
    {
        NotificationManager.Instance.CancelAll();
    }
}
