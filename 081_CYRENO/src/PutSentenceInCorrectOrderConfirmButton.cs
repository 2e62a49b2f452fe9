/*
 * Button that, when clicked, confirms the current answer on the nearest parent
 * AnswerByBlocksDataContainer.
 */
using UITools;
internal sealed class PutSentenceInCorrectOrderConfirmButton : BasicButton
{
    private AnswerByBlocksDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
    }

    protected override void ClickAction()
    {
        _data.ConfirmAnswer();
    }
}
