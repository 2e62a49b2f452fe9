/*
 * Turns the attached ScrollRect off while the tutorial manager reports a current tutorial and back
 * on when it reports none, holding the subscription only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Tools;
using TextTools;
using UnityEngine.Events;

namespace Tutorial.Views
{
    [RequireComponent(typeof(ScrollRect))]
    internal sealed class ScrollPreventerDuringTutorial : MonoBehaviour
    {
        private ScrollRect _scrollRect;
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
            // Tying the serial disposable to the GameObject ends the subscription on destroy as
            // well as on disable.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            if (TutorialManager.Instance != null)
                _disposable.Disposable = TutorialManager.Instance.CurrentTutorial.Subscribe(tutorial =>
                {
                    _scrollRect.enabled = tutorial == null;
                });
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
    }
}
