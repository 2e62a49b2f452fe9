/*
 * Toggle bound to the smart test notification option; turning it on may also ask for notification
 * permission.
 */
using UITools;
using UniRx;

public class SmartTestNotificationEnableToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty => NotificationOptions.Instance.SmartTest.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        NotificationOptions.Instance.SetSmartNotificationAndAskForPermissionIfNeeded(isEnabled);
    }
}
