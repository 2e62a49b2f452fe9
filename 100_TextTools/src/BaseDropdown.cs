/*
 * Forwards value changes of the sibling TMP_Dropdown to a subclass hook while the component is
 * enabled. Awake caches the dropdown, OnEnable subscribes through a serial disposable, and
 * OnDisable disposes that subscription, so subclasses that override these methods must call base
 * to keep this order.
 */
using System.Collections.Generic;
using System.Linq;
using Tools.Extensions;
using UniRx;
using UnityEngine;
using TMP_Dropdown = TMPro.TMP_Dropdown;

namespace TextTools
{
	[RequireComponent(typeof(TMP_Dropdown))]
	public abstract class BaseDropdown : MonoBehaviour
	{
		private readonly SerialDisposable _listenDisposable = new();

		private TMP_Dropdown _dropdown;

		protected abstract void OnDropdownValueChanged(int value);

		protected virtual void Awake()
		{
			_listenDisposable.AddTo(gameObject);
			_dropdown = GetComponent<TMP_Dropdown>();
		}

		protected virtual void OnEnable()
		{
			// The observable emits the current value on subscribe, so OnDropdownValueChanged also
			// runs once each time the component is enabled.
			_listenDisposable.Disposable = _dropdown.OnValueChangedAsObservable()
				.Subscribe(OnDropdownValueChanged);
		}

		protected virtual void OnDisable()
		{
			_listenDisposable.Disposable?.Dispose();
		}

		public void SetOptions(IEnumerable<string> options)
		{
			if (options == null)
			{
				_dropdown.options = null;
				return;
			}

			// Each string becomes one option, in the order the sequence yields them.
			_dropdown.options = options.Select(o => new TMP_Dropdown.OptionData(o)).ToList();
		}

		protected void SetDropdownValue(int value)
		{
			// Setting the value raises onValueChanged when it differs from the current one, which
			// reaches OnDropdownValueChanged while the component is enabled.
			_dropdown.value = value;
		}
	}
}
