/*
 * Confirm button for a payment answer: it is enabled only while the entered amount is above zero,
 * and a click asks the container to check the answer.
 */
using UITools;
using UniRx;

sealed class ConfirmMoneyToPayInDialogueButton : BasicButton
{
	private readonly SerialDisposable _disposable = new SerialDisposable();

	private MoneyToPayInDialogueDataContainer _data;

	private void Awake()
	{
		_data = GetComponentInParent<MoneyToPayInDialogueDataContainer>();
		_disposable.AddTo(gameObject);
	}

	private void OnEnable()
	{
		// The property pushes its current value as soon as the subscription is made, so the button
		// state is right immediately after enabling.
		_disposable.Disposable = _data.CurrentAmount.Subscribe(value => Enable(value > 0));
	}

	private void OnDisable()
	{
		_disposable.Disposable?.Dispose();
	}
    
	protected override void ClickAction()
	{
		_data.ValidateAnswer();
	}
}
