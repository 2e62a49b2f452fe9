/*
 * While enabled, this listens for puzzle answer events. A correct answer plays the success sound
 * and closes the parent screen; a wrong one plays the failure sound and shakes the UI. The
 * subscription is cleared on disable and tied to the GameObject's lifetime.
 */
using DG.Tweening;
using Tools;
using UITools.Animation;
using UIFlow;
using UniRx;
using UnityEngine;

namespace Puzzles.Views
{
    internal sealed class PuzzleScreenFeedbackHandler : MonoBehaviour
    {
        [SerializeField] private GameSound _successSound = default;
        [SerializeField] private GameSound _wrongSound = default;
        
        private ShakingAnimator _shakingAnimator;
        private AudioSource _audioSource;
        
        private void Awake()
        {
            _shakingAnimator = GetComponentInParent<ShakingAnimator>();
            _audioSource = GetComponentInParent<AudioSource>();
            _disposable.AddTo(gameObject);
        }
        
        private void OnEnable()
        {
            _disposable.Disposable = PuzzleEvents.Instance.PuzzleAnswerEvent
                .Subscribe(t =>
                {
                    // The event's second tuple item says whether the answer was correct.
                    if (t.Item2) Success();
                    else Failure();
                });
        }
        
        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void Success()
        {
            _audioSource.PlayGameSound(_successSound, true);
            GetComponentInParent<UIScreenDisplayer>().Screen.Close();
        }

        private void Failure()
        {
            _audioSource.PlayGameSound(_wrongSound, true);
            _shakingAnimator.Animate(null, 0f, -1f);
        }
        
        private readonly SerialDisposable _disposable = new SerialDisposable();
    }
}
