/*
 * Toggle bound to the smart-test notification option: it shows that option's value, and switching
 * it on also requests notification permission.
 */
using UniRx;
using UITools;

public class SmartTestNotificationEnableToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty => NotificationOptions.Instance.SmartTest.Property;
    protected override void SetEnabled(bool isEnabled)
    {
        NotificationOptions.Instance.SetSmartNotificationAndAskForPermissionIfNeeded(isEnabled);
    }
}
