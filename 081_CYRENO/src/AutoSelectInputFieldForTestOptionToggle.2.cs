/*
 * Binds a toggle to the option for auto-selecting test input fields: the option's reactive
 * property drives the toggle, and user changes write back.
 */
using UITools;
using UniRx;
using UnityEngine;

public class AutoSelectInputFieldForTestOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty => GameOptions.Instance.AutoSelectInputFieldForTests.Property;

    protected override void SetEnabled(bool isEnabled)
        => GameOptions.Instance.AutoSelectInputFieldForTests.Value = isEnabled;
}
