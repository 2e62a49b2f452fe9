/*
 * Plays a sound for every non-null micro message the parent container publishes. An inspector flag
 * picks the secondary or the primary clip, so two handlers can play both sounds of one message.
 */
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace MicroMessages.Views
{
    [RequireComponent(typeof(AudioSource))]
    public class MicroMessageSoundHandler : MonoBehaviour
    {
        [SerializeField] private bool _isSecondary;
        
        private AudioSource _source;
        
        private void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        private void Start()
        {
            var container = GetComponentInParent<MicroMessageModelDataContainer>();
            container.Property
                .Where(message => message != null)
                .Subscribe(microMessage =>
                {
                    var clip = _isSecondary ? microMessage.SecondarySound : microMessage.Sound;
                    // A message may lack the chosen clip, and then nothing is played.
                    if (clip != null)
                        _source.PlayGameSound(clip, true);
                })
                .AddTo(gameObject);
        }
    }
}
