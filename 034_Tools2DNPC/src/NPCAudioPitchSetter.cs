/*
 * Applies the voice pitch from the NPC data on this object to the referenced audio source, once,
 * at Start.
 */
using Tools;
using Tools.Audio;
using UniRx;
using UnityEngine;

namespace Tools2D.NPC
{
    [RequireComponent(typeof(ScriptableDataContainer<NPCData>))]
    public class NPCAudioPitchSetter : DisposableBehaviour
    {
        [SerializeField] private VolumeOfAudioSource _audioSource;

        private new void Start()
        {
            var data = this.GetComponent<ScriptableDataContainer<NPCData>>().Property.Value;
            _audioSource.SetPitch(data.Pitch);
        }
    }
}
