/*
 * Each time it is enabled, builds a tween sequence on the canvas group that jumps instantly to
 * full opacity and then fades to zero over the reaction's display duration. The whole sequence
 * uses in-out cubic easing, and a final callback asks the data container to destroy this reaction
 * object.
 */
using DG.Tweening;
using Tools;
using UnityEngine;

namespace Minigames.Views
{
    [RequireComponent(typeof(ResultReactionDataContainer))]
    sealed class ResultReactionDisplayer : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _canvasGroup = default;

        private ResultReactionDataContainer _data;

        void Awake()
        {
            _data = GetComponent<ResultReactionDataContainer>();            
        }

        void OnEnable()
        {
            float displayDurationSec = _data.Data.DisplayDurationSec;
            var sequence = DOTween.Sequence();
            sequence.Append(_canvasGroup.DOFade(1,0));           
            sequence.Append(_canvasGroup.DOFade(0, displayDurationSec)).SetEase(Ease.InOutCubic); 
            sequence.AppendCallback(() => _data.DestroyReaction(gameObject));
        }
    }
}
