/*
 * Shows the parent money element's fixed unit value with its currency symbol, formatted for the
 * current culture and set each time the object is enabled.
 */
using Tools;
using TextTools;
using UnityEngine;

sealed class MoneyElementStaticValueTextView : BasicText
{
	private void OnEnable()
	{
		var data = GetComponentInParent<DialogueMoneyElementDataContainer>();
		
		var value = data.Value;
		var currency = data.Currency;
		string showValue = StringUtils.FormatNumbersToCurrentCulture(value.ToString());
		SetText($"{showValue} {currency.Symbol}");
	}
}
