/*
 * Plays the shuriken throw sound on the required AudioSource each time the events hub reports a
 * successful or a failed input.
 */
using Tools;
using UniRx;
using System;
using UnityEngine;

namespace NinjaKana
{
    [RequireComponent(typeof(AudioSource))]
    public class ShurikenThrowingSoundHandler : MonoBehaviour
    {
        [SerializeField]
        private GameSound _shurikenThrowSound;

        private AudioSource _source;

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            // Plays on every success event, even when no matching kunai is found and no shuriken
            // is thrown.
            NinjaKanaEvents.Instance.InputSuccededObservable
                .Subscribe(_ => PlayThrowSound())
                .AddTo(gameObject);
            NinjaKanaEvents.Instance.InputFailedObservable
                .Subscribe(_ => PlayThrowSound())
                .AddTo(gameObject);
        }

        private void PlayThrowSound()
        {
            _source.PlayGameSound(_shurikenThrowSound, true);
        }

    }
}
