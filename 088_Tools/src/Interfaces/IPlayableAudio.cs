/*
 * Reports whether audio exists and plays it through a caller-supplied AudioSource.
 */
using UnityEngine;

namespace Tools.Interfaces
{
    public interface IPlayableAudio
    {
        bool HasAudio();
        void PlayAudio(AudioSource audioSource);
    }
}
