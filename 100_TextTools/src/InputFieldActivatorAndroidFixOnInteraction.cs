/*
 * On Android only, re-activates the sibling input field a short delay after each click; on other
 * platforms the component destroys itself in Awake. Each click starts its own timer, tied to the
 * GameObject's lifetime, so rapid clicks cause several activations.
 */
using System;
using Tools;
using Tools.Extensions;
using TMP_InputField = TMPro.TMP_InputField;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TextTools
{
	[RequireComponent(typeof(TMP_InputField))]
	internal sealed class InputFieldActivatorAndroidFixOnInteraction : MonoBehaviour, IPointerClickHandler
	{
		/// <summary>
		/// Delay in seconds between a click and the forced activation.
		/// </summary>
		private const float DelaySec = .3f;
		private TMP_InputField _inputField;

		private void Awake()
		{
			if (!Utils.IsAndroid(true))
			{
				Destroy(this);
				return;
			}

			_inputField = GetComponent<TMP_InputField>();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			Observable.Timer(TimeSpan.FromSeconds(DelaySec))
				.Subscribe(_ => ForceActivate())
				.AddTo(gameObject);
		}

		private void ForceActivate()
		{
			_inputField.ActivateInputField();
		}
	}
}
