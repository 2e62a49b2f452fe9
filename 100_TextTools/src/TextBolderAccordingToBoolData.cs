/*
 * Makes the text bold whenever the boolean of the ReactiveBoolDataContainer on this object or a
 * parent equals _enableAtTrue, for as long as the GameObject lives.
 */
using Tools;
using Tools.Extensions;
using UniRx;
using UnityEngine;

namespace TextTools
{
	internal sealed class TextBolderAccordingToBoolData : BasicText
	{
		[SerializeField] private bool _enableAtTrue;

		private void Start()
		{
			GetComponentInParent<ReactiveBoolDataContainer>().Property
				.Subscribe(Refresh)
				.AddTo(gameObject);
		}

		private void Refresh(bool value)
		{
			SetBold(value == _enableAtTrue);
		}
	}
}
