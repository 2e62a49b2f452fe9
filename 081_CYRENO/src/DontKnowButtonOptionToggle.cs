/*
 * Binds a toggle to the option for the "don't know" button during tests, reflecting and writing
 * back its value.
 */
using UITools;
using UniRx;
using UnityEngine;

internal sealed class DontKnowButtonOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty => GameOptions.Instance.DontKnowButtonDuringTests.Property;

    protected override void SetEnabled(bool isEnabled) => GameOptions.Instance.DontKnowButtonDuringTests.Value = isEnabled;
}
