/*
 * Shows the skip-button content while any running sequence allows skipping. Only the start event
 * is delayed, so by default the button appears 0.5 seconds after a sequence starts but hides as
 * soon as a finish leaves no skippable sequence.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace ActionSequence.Views
{
    sealed class ActionSequenceSkipButtonDisplayView : MonoBehaviour
    {
        [SerializeField] GameObject _content;
        [SerializeField] float _displayDelaySeconds = 0.5f;

        void Start()
        {
            // The delayed refresh reads the list at that later moment, so a sequence that finished
            // during the delay is no longer counted.
            ActionSequenceEvents.Instance.OnActionSequenceStarted.Delay(TimeSpan.FromSeconds(_displayDelaySeconds))
                .Subscribe(_ => RefreshView()).AddTo(gameObject);

            ActionSequenceEvents.Instance.OnActionSequenceFinished
                .Subscribe(_ => RefreshView()).AddTo(gameObject);

            RefreshView();
        }

        void RefreshView()
        {
            Show(ActionSequenceEvents.Instance.CurrentActionSequences.Any(s => s.AllowSkip));
        }

        void Show(bool show)
        {
            _content.SetActive(show);
        }
    }
}
