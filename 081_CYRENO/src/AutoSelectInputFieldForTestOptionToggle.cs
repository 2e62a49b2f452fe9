/*
 * Binds a toggle to the test input auto-select option, exposing the option's reactive property and
 * writing toggled values back into it.
 */
using UITools;

public class AutoSelectInputFieldForTestOptionToggle : ReactiveToggle
{
    public override UniRx.IReadOnlyReactiveProperty<bool> EnableProperty => GameOptions.Instance.AutoSelectInputFieldForTests.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.AutoSelectInputFieldForTests.Value = isEnabled;
    }
}
