/*
 * Handles each puzzle answer event while enabled. A correct answer plays the success sound and
 * closes the enclosing UI screen, while a wrong one plays the failure sound and shakes the screen.
 */
namespace Puzzles.Views
{
    using UITools.Animation;
    using Tools;
    using UIFlow;
    using UniRx;
    using UnityEngine;

    internal sealed class PuzzleScreenFeedbackHandler : MonoBehaviour
    {
        private readonly SerialDisposable _disposable = new SerialDisposable();

        [SerializeField]
        private GameSound _successSound;
        [SerializeField]
        private GameSound _wrongSound;

        private ShakingAnimator _shakingAnimator;
        private AudioSource _audioSource;
    

        private void Awake()
        {
            // The shaker and audio source are found once in the parent hierarchy. Success and
            // Failure rely on both being present.
            _shakingAnimator = GetComponentInParent<ShakingAnimator>();
            _audioSource = GetComponentInParent<AudioSource>();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Re-subscribing on each enable replaces any earlier subscription. Item2 of the event
            // tuple is the correctness flag, and Item1 is not used here.
            _disposable.Disposable = PuzzleEvents.Instance.PuzzleAnswerEvent.Subscribe(t =>
            {
                if (t.Item2)
                    Success();
                else
                    Failure();
            });
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

    
        private void Success()
        {
            _audioSource.PlayGameSound(_successSound);
            // The screen displayer is looked up on every success rather than cached, and closing
            // it ends this puzzle screen.
            GetComponentInParent<UIScreenDisplayer>().Screen.Close();
        }

        private void Failure()
        {
            _audioSource.PlayGameSound(_wrongSound);
            _shakingAnimator.Animate();
        }
    }
}
