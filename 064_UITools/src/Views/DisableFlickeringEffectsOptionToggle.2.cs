/*
 * Binds a toggle to the accessibility option that disables flickering effects: the toggle shows
 * its reactive state and writes the user's choice back to it.
 */
#nullable enable
using UniRx;
using Tools;

namespace UITools.Views
{
    internal sealed class DisableFlickeringEffectsOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => AccessibilityOptions.Instance.DisableFlickeringEffects.Property;

        protected override void SetEnabled(bool isEnabled) { AccessibilityOptions.Instance.DisableFlickeringEffects.Value = isEnabled; }
    }
}
