// Stand-in for UniRx's UI component extensions: a control's value changes as a stream that starts
// with the current value when subscribed, then follows onValueChanged while subscribed.
using System;
using UnityEngine.UI;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		public static IObservable<float> OnValueChangedAsObservable(this Slider slider) =>
			Observable.CreateWithState<float, Slider>(slider, (s, observer) =>
			{
				observer.OnNext(s.value);
				return s.onValueChanged.AsObservable().Subscribe(observer);
			});
	}
}
