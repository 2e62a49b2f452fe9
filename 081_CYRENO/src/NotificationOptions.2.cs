/*
 * Holds a lazily created single instance that owns the smart test notification option. Turning the
 * option on through the setter also asks the notification manager for permission. Turning it off
 * only stores the value.
 */
using Tools;

public class NotificationOptions
{
    #region Singleton
    static NotificationOptions _instance;

    public static NotificationOptions Instance => _instance ?? (_instance = new NotificationOptions());
    #endregion

    public readonly BoolOption SmartTest = new BoolOption("smartTestNotification", true, false);

    public void SetSmartNotificationAndAskForPermissionIfNeeded(bool enable)
    {
        SmartTest.Value = enable;

        if (enable) AskForPermissionIfNeeded();
    }

    void AskForPermissionIfNeeded()
    {
        Notification.Engine.NotificationManager.Instance.AskForPermissionIfNeeded();
    }
}
