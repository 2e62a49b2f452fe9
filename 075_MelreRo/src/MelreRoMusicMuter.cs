/*
 * Drives minigame music muting from the MelreRo options' mute-music reactive flag.
 */
using Minigames;
using Tools;
using UniRx;

namespace MelreRo
{
	sealed class MelreRoMusicMuter : MinigameMusicMuter
	{
		public override IReadOnlyReactiveProperty<bool> IsMuteProperty => MelreRoOptions.Instance.MuteMusic.Property;
	}
}
