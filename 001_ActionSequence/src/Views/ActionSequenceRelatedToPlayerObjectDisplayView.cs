/*
 * Shows its content while any currently running action sequence is related to the player. The
 * state is recomputed from the full current list on every start and finish event, and once in
 * Start so the initial state is correct.
 */
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace ActionSequence.Views
{
    public class ActionSequenceRelatedToPlayerObjectDisplayView : MonoBehaviour
    {
        [SerializeField] GameObject _content;

        void Start()
        {
            ActionSequenceEvents.Instance.OnActionSequenceStarted
                .Subscribe(_ => RefreshView()).AddTo(gameObject);

            ActionSequenceEvents.Instance.OnActionSequenceFinished
                .Subscribe(_ => RefreshView()).AddTo(gameObject);

            RefreshView();
        }

        void RefreshView()
        {
            Show(ActionSequenceEvents.Instance.CurrentActionSequences.Any(s => s.IsRelatedToPlayer));
        }

        void Show(bool show)
        {
            _content.SetActive(show);
        }
    }
}
