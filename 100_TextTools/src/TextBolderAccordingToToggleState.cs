/*
 * Keeps the text bold while the toggle on this object or a parent is on. OnEnable applies the
 * toggle's current state at once, because the subscription made in Start reacts only to later
 * changes.
 */
using Tools.Extensions;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace TextTools
{
	internal sealed class TextBolderAccordingToToggleState : BasicText
	{
		private Toggle _toggle;

		protected override void Awake()
		{
			base.Awake();
			// Awake runs before OnEnable, so the toggle is found before the first Refresh.
			_toggle = GetComponentInParent<Toggle>();
		}

		private void Start()
		{
			_toggle.onValueChanged.AsObservable()
				.ToReactiveProperty()
				.Subscribe(Refresh)
				.AddTo(gameObject);
		}

		private void OnEnable()
		{
			Refresh(_toggle.isOn);
		}

		private void Refresh(bool value)
		{
			SetBold(value);
		}
	}
}
