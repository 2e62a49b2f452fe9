/*
 * Triggerable component that plays a configured GameSound, after an optional delay, through the
 * first AudioSource found on itself or a parent. Each Trigger replaces any pending timer through
 * the SerialDisposable, so repeated triggers within the delay play only once. Cancel drops a
 * pending play.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools
{
    public class GameSoundPlayer : MonoBehaviour, ITriggerable
    {
#pragma warning disable IDE0044
        [SerializeField]
#pragma warning restore IDE0044
        private GameSound _clip;

        [SerializeField]
        private float _triggerDelaySec = 0f;

        private AudioSource _audioSource;
        private readonly SerialDisposable _disposable = new();

        /// <summary>
        /// Looked up on first use and then cached in the field.
        /// </summary>
        private AudioSource AudioSource => _audioSource ??= GetComponentInParent<AudioSource>();

        public bool HasNoEffect()
        {
            return false;
        }

        private void Awake()
        {
            // Ties the disposable to the GameObject's lifetime, so a pending play is dropped when
            // the object is destroyed.
            _disposable.AddTo(gameObject);
        }

        public void Trigger(GameObject source = null)
        {
            _disposable.Disposable = Observable.Timer(TimeSpan.FromSeconds(_triggerDelaySec)).Subscribe(_ => PlaySound());
        }

        public void Cancel()
        {
            _disposable.Disposable?.Dispose();
        }

        public void PlaySound()
        {
            AudioSource.PlayGameSound(_clip, true);
        }
    }
}
