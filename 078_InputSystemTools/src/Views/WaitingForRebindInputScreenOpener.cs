/*
 * Opens the screen while a current binding action is set and closes it when the action becomes
 * null; the subscription ends with the game object.
 */
using System;
using InputSystemTools.Binding;
using UIFlow;
using UniRx;
using UnityEngine;

namespace InputSystemTools.Views
{
	internal sealed class WaitingForRebindInputScreenOpener : MonoBehaviour
	{
		[SerializeField] private CurrentBindingDataHolder _data;
		[SerializeField] private UIScreen _screen;

		private void Start()
		{
			_data.CurrentAction.Subscribe(action =>
			{
				if (action == null)
				{
					_screen.Close();
				}
				else
				{
					_screen.Open();
				}
			}).AddTo(gameObject);
		}
	}
}
