/*
 * UI toggle bound to the lights-enabled option, showing its value and writing user changes back so
 * all subscribers react.
 */
using UITools;
using UniRx;

namespace RenderingTools.Views
{
    internal sealed class LightEffectEnableToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => LightOptions.Instance.LightsEnabled.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            LightOptions.Instance.LightsEnabled.Value = isEnabled;
        }
    }
}
