/*
 * Plays the required BasicAnimator each time the save data reports a finished gift that was not
 * accepted. The subscription exists only between OnEnable and OnDisable, so gift events are
 * ignored while the component is disabled.
 */
using System;
using UITools.Animation;
using UnityEngine;
using UniRx;

namespace NPCGift.Views
{
    [RequireComponent(typeof(BasicAnimator))]
    internal sealed class AnimatorAfterWrongGiftSend : MonoBehaviour
    {
        private readonly SerialDisposable _disposable = new SerialDisposable();
        [SerializeField] private NPCGiftSaveData _savedData;

        private BasicAnimator _animator;

        private void Awake()
        {
            _animator = GetComponent<BasicAnimator>();
            // Binding the SerialDisposable to the GameObject disposes any live subscription when
            // the object is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _disposable.Disposable = _savedData.OnGiftDone
                .Where(g => !g.Accepted)
                .Subscribe(_ => Animate());
        }

        private void OnDisable() => _disposable.Disposable?.Dispose();

        private void Animate()
        {
            _animator.Animate();
        }
    }
}
