/*
 * Two-way binds a toggle to the shared zen-mode option, reading its state from the property and
 * writing changes back.
 */
using NinjaKana;
using UITools;
using UniRx;

namespace NinjaKana.Views
{
    sealed class NinjaKanaZenModeOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty { get => NinjaKanaOptions.Instance.ZenMode.Property; }
        protected override void SetEnabled(bool isEnabled)
        {
            NinjaKanaOptions.Instance.ZenMode.Value = isEnabled;
        }
    }
}
