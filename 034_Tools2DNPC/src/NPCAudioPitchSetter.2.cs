/*
 * Keeps this object's AudioSource pitch matched to the NPC data in a parent container, reapplying
 * it whenever that reactive value changes to a non-null NPC.
 */
using UnityEngine;
using UniRx;

namespace Tools2D.NPC
{
    [RequireComponent(typeof(AudioSource))]
    public class NPCAudioPitchSetter : MonoBehaviour
    {
        AudioSource _audioSource;

        void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        void Start()
        {
            // Runs after Awake has cached the AudioSource; the subscription is disposed with this
            // gameObject.
            GetComponentInParent<NPCReactiveDataContainer>().Property
                .Where(npc => npc != null)
                .Subscribe(OnNpcChanged)
                .AddTo(gameObject);
        }

        void OnNpcChanged(NPCData npc)
        {
            _audioSource.pitch = npc.Pitch;
        }
    }
}
