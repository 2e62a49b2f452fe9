/*
 * Shakes the nearest parent ShakingAnimator when a confirmed block answer is wrong. If no animator
 * is found at Awake, Start subscribes to nothing and the component does nothing. The subscription
 * ends when the GameObject is destroyed.
 */
using UITools.Animation;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AnswerByBlocksDataContainer))]
internal sealed class PutSentenceInCorrectOrderExerciceShakingWrongAnswer : MonoBehaviour
{
    private ShakingAnimator _animator;
    private AnswerByBlocksDataContainer _answerByBlockData;

    private void Awake()
    {
        _animator = GetComponentInParent<ShakingAnimator>();
        _answerByBlockData = GetComponent<AnswerByBlocksDataContainer>();
    }

    private void Start()
    {
        if (_animator != null)
        {
            _answerByBlockData.OnAnswerConfirmed.Subscribe(t=>OnAllBlocksMoved(t.isCorrect)).AddTo(gameObject);
        }
    }

    private void OnAllBlocksMoved(bool isCorrect)
    {
        if (!isCorrect)
        {
            _animator.Animate();
        }
    }
}
