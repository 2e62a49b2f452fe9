/*
 * Two-way binding between the sibling dropdown and a reactive int property that a subclass
 * supplies. Awake fills the options and copies the property's value into the dropdown. It then
 * sends dropdown changes to SetValue and subscribes to the property, so outside changes move the
 * dropdown. The subclass members are called from Awake, so they must be ready before it runs.
 */
using System.Linq;
using Tools;
using Tools.Extensions;
using UniRx;
using UnityEngine;
using TMP_Dropdown = TMPro.TMP_Dropdown;

namespace TextTools
{
	[RequireComponent(typeof(TMP_Dropdown))]
	public abstract class ReactiveTMPDropdown : MonoBehaviour
	{
		private readonly SerialDisposable _disposable = new();

		protected TMP_Dropdown _dropdown;

		protected abstract string[] GetOptions();

		protected abstract IReadOnlyReactiveProperty<int> ReactiveProperty { get; }

		protected abstract void SetValue(int value);

		protected virtual void Awake()
		{
			_dropdown = GetComponent<TMP_Dropdown>();

			//Options
			var options = GetOptions();

			// A null or empty array keeps the options set in the inspector.
			if (!options.IsNullOrEmpty())
				_dropdown.options = options.Select(o => new TMP_Dropdown.OptionData(o)).ToList();

			_dropdown.value = ReactiveProperty.Value;

			// This observable emits the current value on subscribe, so SetValue is called once at
			// startup with the value just copied.
			_dropdown.OnValueChangedAsObservable()
				.Subscribe(SetValue)
				.AddTo(gameObject);

			_disposable.AddTo(gameObject);
			ReplaceProperty();
		}

		private void ReplaceProperty()
		{
			// The dropdown ignores a value equal to its current one, which stops the two
			// subscriptions from feeding each other in a loop.
			_disposable.Disposable = ReactiveProperty
				.Subscribe(OnValueChanged);
		}

		private void OnValueChanged(int value)
		{
			_dropdown.value = value;
		}
	}
}
