/*
 * Trigger unmutes the music player and, when its clip was cleared, restarts the music on the
 * stack's top.
 */
using Tools;
using UnityEngine;

namespace AudioTools
{
    public class MusicUnmuter : MonoBehaviour, ITriggerable
    {
        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            SingletonFromAsset<GameMusicPlayer>.Instance.UnMute();
        }
    }
}
