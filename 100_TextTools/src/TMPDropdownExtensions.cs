/*
 * Turns a dropdown's value changes into an observable that first sends the current value to each
 * new subscriber and then every later onValueChanged event. Disposing the subscription removes the
 * listener.
 */
using System;
using TextTools;
using UniRx;
using TMP_Dropdown = TMPro.TMP_Dropdown;

namespace TextTools
{
	public static class TMPDropdownExtensions
	{
		public static IObservable<int> OnValueChangedAsObservable(this TMP_Dropdown dropdown)
		{
			return Observable.CreateWithState<int, TMP_Dropdown>(dropdown, (s, observer) =>
			{
				observer.OnNext(s.value);
				return s.onValueChanged.AsObservable().Subscribe(observer);
			});
		}
	}
}
