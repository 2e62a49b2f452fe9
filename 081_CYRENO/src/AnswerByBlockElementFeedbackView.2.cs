/*
 * Colors a block element's button after the answer is confirmed, and restores the default color on
 * each init-done event. It uses the correct color when the whole answer is right, or when this
 * block alone sits at its correct position and position feedback is allowed; otherwise it uses the
 * wrong color.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AnswerByBlockElementDataContainer))]
sealed class AnswerByBlockElementFeedbackView : MonoBehaviour
{
    /// <summary>
    /// When true, per-block position feedback is shown even if the game option is off.
    /// </summary>
    [SerializeField]
    bool _alwaysShowWrongFeedback = true;

    AnswerByBlocksDataContainer _answerByBlockData;
    UITools.GameColorApplier _buttonColorApplier;
    AnswerByBlockElementDataContainer _blockData;

    void Awake()
    {
        _blockData = GetComponent<AnswerByBlockElementDataContainer>();
        _buttonColorApplier = GetComponent<UITools.GameColorApplier>();
        _answerByBlockData = GetComponentInParent<AnswerByBlocksDataContainer>();
    }

    void Start()
    {
        _answerByBlockData.OnInitDone
            .Subscribe(_ => ResetView())
            .AddTo(gameObject);

        _answerByBlockData.OnAnswerConfirmed
            .Subscribe(t => OnAllBlocksMovedToResult(t.Item1))
            .AddTo(gameObject);
    }

    void OnAllBlocksMovedToResult(bool isAnswerCorrect)
    {
        _buttonColorApplier.OverrideColor(GetBlockColor(isAnswerCorrect));
    }

    Color GetBlockColor(bool isAnswerCorrect)
    {
        // && binds tighter than ||, so a correct answer always gives the correct color; e.g. wrong
        // answer, option off, flag true, block at its position gives the correct color.
        var blockIsCorrect = isAnswerCorrect 
            || (GameOptions.Instance.ShowWrongSentenceBlockPosition.Value || _alwaysShowWrongFeedback) && _blockData.IsAtCorrectPosition();

        return blockIsCorrect ? ColorConstants.Instance.CorrectColor : ColorConstants.Instance.WrongColor;
    }

    void ResetView()
    {
        _buttonColorApplier.ApplyDefaultColor();
    }
}
