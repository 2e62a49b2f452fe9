/*
 * Recolours a block button once the answer is confirmed, and restores its default colour on each
 * init-done event. The first item of the confirmation tuple is whether the whole answer is
 * correct.
 */
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AnswerByBlockElementDataContainer))]
internal sealed class AnswerByBlockElementFeedbackView : MonoBehaviour
{
    [SerializeField] private bool _alwaysShowWrongFeedback = true;

    private AnswerByBlocksDataContainer _answerByBlockData;
    private UITools.GameColorApplier _buttonColorApplier;
    private AnswerByBlockElementDataContainer _blockData;

    void Awake()
    {
        _blockData = GetComponent<AnswerByBlockElementDataContainer>();
        _buttonColorApplier = GetComponent<UITools.GameColorApplier>();
        _answerByBlockData = GetComponentInParent<AnswerByBlocksDataContainer>();
    }

    void Start()
    {
        _answerByBlockData.OnInitDone.Subscribe(_ => ResetView()).AddTo(gameObject);
        _answerByBlockData.OnAnswerConfirmed.Subscribe(
            t => OnAllBlocksMovedToResult(t.Item1)).AddTo(gameObject);
    }

    private void OnAllBlocksMovedToResult(bool isAnswerCorrect)
    {
        _buttonColorApplier.OverrideColor(GetBlockColor(isAnswerCorrect));
    }

    private Color GetBlockColor(bool isAnswerCorrect)
    {
        // && binds tighter than ||, so a correct answer always gives the correct colour. On a
        // wrong answer, a block is still coloured correct only if it is at its correct position
        // and either the game option or the serialized flag is set.
        bool feedback = isAnswerCorrect
                        || (GameOptions.Instance.ShowWrongSentenceBlockPosition.Value ||
                            _alwaysShowWrongFeedback)
                        && _blockData.IsAtCorrectPosition();
        return feedback ? ColorConstants.Instance.CorrectColor : ColorConstants.Instance.WrongColor;
    }

    private void ResetView()
    {
        _buttonColorApplier.ApplyDefaultColor();
    }
}
