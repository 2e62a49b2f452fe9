/*
 * Feeds the muter the persisted NinjaKana mute-music option's reactive property.
 */
using Minigames;
using UniRx;

namespace NinjaKana
{
    internal sealed class NinjaKanaMusicMuter : MinigameMusicMuter
    {
        public override IReadOnlyReactiveProperty<bool> IsMuteProperty => NinjaKanaOptions.Instance.MuteMusic.Property;
    }
}
