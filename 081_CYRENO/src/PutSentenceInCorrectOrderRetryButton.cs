/*
 * Button that tells the parent block-answer container to retry, optionally hiding itself first.
 */
using UITools;
using UnityEngine;

sealed class PutSentenceInCorrectOrderRetryButton : BasicButton
{
    [SerializeField]
    bool _hideAfterUse;

    AnswerByBlocksDataContainer _data;

    void Awake()
    {
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
    }

    protected override void ClickAction()
    {
        // Hiding happens before the retry call, so the button is already inactive by the time the
        // container resets.
        if (_hideAfterUse)
            gameObject.SetActive(false);
        _data.Retry();
    }
}
