/*
 * Plays the fail sound on the required AudioSource each time the minigame events report a failure.
 * The subscription is made on enable and dropped on disable through a serial disposable, so
 * failures while disabled make no sound.
 */
using System;
using UniRx;
using UnityEngine;
using Tools;

namespace Minigames.Views
{
    [RequireComponent(typeof(AudioSource))]
    sealed class MinigameFailSoundHandler : MonoBehaviour
    {
        [SerializeField]
        private GameSound   _fail;
        [SerializeField]
        private MinigameEvents _events = default;

        private readonly SerialDisposable   _disposable = new SerialDisposable();
        private          AudioSource        _source;

        void Awake()
        {
            _disposable.AddTo(gameObject);
            _source = GetComponent<AudioSource>();
        }

        void OnEnable()
        {
            _disposable.Disposable = _events.OnFail.Subscribe(_ => PlaySound());
        }

        void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        void PlaySound()
        {
            _source.PlayGameSound(_fail);
        }
    }
}
