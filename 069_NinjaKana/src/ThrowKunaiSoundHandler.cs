/*
 * Plays the configured kunai sound on this object's AudioSource each time the sibling
 * KanaGenerator spawns a kana.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(KanaGenerator))]
    public class ThrowKunaiSoundHandler : MonoBehaviour
    {
        [SerializeField] private GameSound _kunaiSound;

        private AudioSource _source;

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        private void Start()
        {
            // Subscribing in Start relies on the generator's subject already existing. AddTo ends
            // the subscription when this object is destroyed.
            GetComponent<KanaGenerator>().KanaGenerated.Subscribe(_ => PlaySound()).AddTo(gameObject);
        }

        private void PlaySound()
        {
            _source.PlayGameSound(_kunaiSound);
        }
    }
}
