using Tools;
using UnityEngine;

namespace AudioTools
{
    /// <summary> Waits for conditions to be met before Unmuting the music player </summary>
    public class MusicUnmuter : MonoBehaviour, ITriggerable
    {
        public bool HasNoEffect() => false;
        /// <summary>
        /// Every trigger unmutes, whatever the source; repeated triggers call UnMute again.
        /// </summary>
        public void Trigger(GameObject source) => SingletonFromAsset<GameMusicPlayer>.Instance.UnMute();
    }
}
