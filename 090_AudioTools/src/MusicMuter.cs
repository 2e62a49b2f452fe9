/*
 * Trigger clears the music player's clip but leaves its stack, so MusicUnmuter later replays the
 * stack's top.
 */
using Tools;
using UnityEngine;

namespace AudioTools
{
    public class MusicMuter : MonoBehaviour, ITriggerable
    {
        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            SingletonFromAsset<GameMusicPlayer>.Instance.MuteCurrentMusic();
        }
    }
}
