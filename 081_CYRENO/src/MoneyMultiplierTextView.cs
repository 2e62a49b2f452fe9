/*
 * Displays the parent money element's multiplier as text. It subscribes while enabled and drops
 * the subscription when disabled, so the text follows every change.
 */
using TextTools;
using UniRx;

sealed class MoneyMultiplierTextView : BasicText
{
	private readonly SerialDisposable _disposable= new SerialDisposable();

	protected override void Awake()
	{
		base.Awake();
		_disposable.AddTo(gameObject);
	}

	private void OnEnable()
	{
		_disposable.Disposable = GetComponentInParent<DialogueMoneyElementDataContainer>().Multiplier
			.Subscribe(value => SetText(value.ToString()));
	}
    
	private void OnDisable()
    {
	    _disposable.Disposable?.Dispose();
    }
}
