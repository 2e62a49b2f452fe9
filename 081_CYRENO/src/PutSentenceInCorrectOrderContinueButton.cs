/*
 * Button that asks the parent block answer container to complete manually. When _hideAfterUse is
 * set, it deactivates itself before triggering completion.
 */
using UITools;
using UnityEngine;

public class PutSentenceInCorrectOrderContinueButton : BasicButton
{
    [SerializeField] private bool _hideAfterUse;

    private AnswerByBlocksDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
    }

    protected override void ClickAction()
    {
        if (_hideAfterUse)
        {
            gameObject.SetActive(false);
        }

        _data.TriggerCompleteManually();
    }
}
