/*
 * Shows the running payment amount with the currency symbol, culture-formatted, and updates on
 * every change while enabled.
 */
using Tools;
using TextTools;
using UnityEngine;
using UniRx;

public class MoneyToPayInDialogueTextView : BasicText
{
	private readonly SerialDisposable _disposable= new SerialDisposable();

	private MoneyToPayInDialogueDataContainer _data;

	protected override void Awake()
	{
		base.Awake();
		_disposable.AddTo(gameObject);
		// Cached once in Awake, so the view must sit below the container in the hierarchy from the
		// start.
		_data = GetComponentInParent<MoneyToPayInDialogueDataContainer>();
	}

	private void OnEnable()
	{
		// The property emits its current value when the subscription is made, so the text is
		// correct right after enabling. The SerialDisposable replaces any earlier subscription.
		_disposable.Disposable = _data.CurrentAmount.Subscribe(value => SetText(GetText(value)));
	}

	private string GetText(int value)
	{
		var currency = _data.Currency;
		return $"{StringUtils.FormatNumbersToCurrentCulture(value.ToString())} {currency.Symbol}";
	}

	private void OnDisable()
	{
		_disposable.Disposable?.Dispose();
	}
}
