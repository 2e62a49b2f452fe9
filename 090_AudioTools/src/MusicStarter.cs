/*
 * Trigger plays _music on the music player, pushing it on the stack only when it differs from the
 * current top.
 */
using Tools;
using UnityEngine;

namespace AudioTools
{
    public class MusicStarter : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        AssetReferenceAudio _music;

        [SerializeField]
        bool _clearStackOnPlay;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            StartMusic();
        }

        void StartMusic()
        {
            // Optionally stops and releases every stacked music first, so _music becomes the only
            // entry.
            if (_clearStackOnPlay) {
                SingletonFromAsset<GameMusicPlayer>.Instance.ClearStack();
            }

            SingletonFromAsset<GameMusicPlayer>.Instance.PlayMusic(_music, forceAddToStack: false);
        }
    }
}
