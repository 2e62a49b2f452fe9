/*
 * Trigger stops _music only if it is on top of the music stack, and the music below it then
 * resumes.
 */
using Tools;
using UnityEngine;

namespace AudioTools
{
    public class MusicStopper : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        AssetReferenceAudio _music;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            StopMusic();
        }

        void StopMusic()
        {
            SingletonFromAsset<GameMusicPlayer>.Instance.Stop(_music);
        }
    }
}
