/*
 * On each enable, snaps the canvas group to opaque and fades it out over the reaction's display
 * duration. It then asks the data container to destroy this reaction object.
 */
using DG.Tweening;
using UnityEngine;

namespace Minigames.Views
{
    [RequireComponent(typeof(ResultReactionDataContainer))]
    internal sealed class ResultReactionDisplayer : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;

        private ResultReactionDataContainer _data;

        private void Awake()
        {
            _data = GetComponent<ResultReactionDataContainer>();
        }

        private void OnEnable()
        {
            var reaction = _data.Data;
            var duration = reaction.DisplayDurationSec;
            var sequence = DOTween.Sequence();
            sequence.Append(_canvasGroup.DOFade(1f, 0f));
            // Append returns the sequence, so the cubic ease applies to the whole sequence.
            sequence.Append(_canvasGroup.DOFade(0f, duration)).SetEase(Ease.InOutCubic);
            sequence.AppendCallback(() => _data.DestroyReaction(gameObject));
        }
    }
}
