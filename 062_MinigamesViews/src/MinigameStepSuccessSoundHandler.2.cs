/*
 * Plays the success sound whenever the step variable emits a value above 1. This happens only
 * while enabled, with the subscription swapped in and out by a serial disposable.
 */
using System;
using UniRx;
using UnityEngine;
using Tools;

namespace Minigames.Views
{
    [RequireComponent(typeof(AudioSource))]
    sealed class MinigameStepSuccessSoundHandler : MonoBehaviour
    {
        [SerializeField]
        private GameSound   _success;
        [SerializeField]
        private IntReactiveVariable _step = default;

        private readonly SerialDisposable   _disposable = new SerialDisposable();
        private          AudioSource        _source;

        void Awake()
        {
            _disposable.AddTo(gameObject);
            _source = GetComponent<AudioSource>();
        }

        void OnEnable()
        {
            // Steps of 1 or less are filtered out, so reaching or resetting to the first step
            // makes no sound.
            _disposable.Disposable = _step.Property.Where(step => step > 1)
                                                    .Subscribe(_ => PlaySound());
        }

        void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        void PlaySound()
        {
            _source.PlayGameSound(_success);
        }
    }
}
