using UniRx;
using UnityEngine;

/// <summary>
/// Shows the confirm button only when all blocks are placed and manual validation is enabled.
/// </summary>
internal sealed class PutSentenceInCorrectOrderConfirmButtonDisplayer : MonoBehaviour
{
    [SerializeField] GameObject _confirmButton = default;

    private readonly SerialDisposable _disposable = new SerialDisposable();
    private readonly SerialDisposable _disposable2 = new SerialDisposable();

    private void Awake()
    {
        // Tying the disposables to the object also ends subscriptions on destroy.
        _disposable.AddTo(gameObject);
        _disposable2.AddTo(gameObject);
    }

    private void OnEnable()
    {
        var data = GetComponentInParent<AnswerByBlocksDataContainer>();

        _disposable.Disposable = data.OnAllBlocksInResult.Subscribe(OnAllBlocksInResultStatusChanged);
        // Hides the button once an answer has been confirmed.
        _disposable2.Disposable = data.OnAnswerConfirmed.Subscribe(_ => Show(false));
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
        _disposable.Disposable?.Dispose();
        _disposable2.Disposable?.Dispose();
    }
}
