/*
 * Shows the confirm button only when all blocks are in the result and the manual validation option
 * for sentence blocks is on, and hides it once an answer is confirmed. Both subscriptions are made
 * on enable and disposed on disable. The SerialDisposables are also tied to the GameObject, so
 * they are disposed when it is destroyed. The option is read on each status change, so toggling it
 * only takes effect on the next change.
 */
using UniRx;
using UnityEngine;

internal sealed class PutSentenceInCorrectOrderConfirmButtonDisplayer : MonoBehaviour
{
    [SerializeField] GameObject _confirmButton = default;

    private readonly SerialDisposable _allBlocksInResultSubscription = new SerialDisposable();
    private readonly SerialDisposable _answerConfirmedSubscription = new SerialDisposable();

    private void Awake()
    {
        _allBlocksInResultSubscription.AddTo(gameObject);
        _answerConfirmedSubscription.AddTo(gameObject);
    }

    private void OnEnable()
    {
        var data = GetComponentInParent<AnswerByBlocksDataContainer>();

        _allBlocksInResultSubscription.Disposable = data.OnAllBlocksInResult.Subscribe(OnAllBlocksInResultStatusChanged);
        _answerConfirmedSubscription.Disposable = data.OnAnswerConfirmed.Subscribe(_ => Show(false));
    }

    private void OnAllBlocksInResultStatusChanged(bool allInResults)
    {
        Show(ShouldShow(allInResults));
    }

    private bool ShouldShow(bool allInResults)
    {
        return allInResults && GameOptions.Instance.ManualValidationForSentenceBlock.Value;
    }

    private void Show(bool show)
    {
        _confirmButton.SetActive(show);
    }

    private void OnDisable()
    {
        _allBlocksInResultSubscription.Disposable?.Dispose();
        _answerConfirmedSubscription.Disposable?.Dispose();
    }
}
