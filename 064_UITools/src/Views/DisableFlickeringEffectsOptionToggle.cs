/*
 * Ties a toggle to the shared accessibility setting that disables flickering effects: the
 * setting's property feeds the toggle state, and SetEnabled stores new states back.
 */
using UniRx;
using Tools;

// ReSharper disable once CheckNamespace
namespace UITools.Views
{
    internal sealed class DisableFlickeringEffectsOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => 
            AccessibilityOptions.Instance.DisableFlickeringEffects.Property;

        protected override void SetEnabled(bool isEnabled) => 
            AccessibilityOptions.Instance.DisableFlickeringEffects.Value = isEnabled;
    }
}
