/*
 * Holds the lazily created shared notification settings. Turning the smart-test option on also
 * asks the notification manager for permission if needed, while turning it off only stores the
 * value.
 */
using Tools;
using Notification.Engine;

public class NotificationOptions
{
    private static NotificationOptions _instance;
    public static NotificationOptions Instance => _instance ??= new NotificationOptions();

    public readonly BoolOption SmartTest = new BoolOption("smartTestNotification", true, false);

    public void SetSmartNotificationAndAskForPermissionIfNeeded(bool enable)
    {
        SmartTest.Value = enable;
        if (enable) AskForPermissionIfNeeded();
    }

    private void AskForPermissionIfNeeded() => NotificationManager.Instance.AskForPermissionIfNeeded();
}
