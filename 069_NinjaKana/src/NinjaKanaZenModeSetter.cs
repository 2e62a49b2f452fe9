/*
 * Feeds the zen mode setter the persisted NinjaKana zen mode option's reactive property.
 */
using Minigames;
using UniRx;

namespace NinjaKana
{
    internal sealed class NinjaKanaZenModeSetter : ZenModeSetter
    {
        public override IReadOnlyReactiveProperty<bool> IsEnabledProperty => NinjaKanaOptions.Instance.ZenMode.Property;
    }
}
