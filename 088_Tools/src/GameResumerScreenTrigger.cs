/*
 * Shows the resume screen when the app comes back after losing focus or being paused, unless the
 * option disables it. A true value arms a flag and the next false consumes it, so a false without
 * a preceding true shows nothing.
 */
using UnityEngine;
using UniRx;
using System;

namespace Tools
{
	public class GameResumerScreenTrigger : MonoBehaviour
	{
		#region private fields and properties

		[SerializeField]
		private bool _onlyOnMobile = true;

		private bool _needToShow;

		#endregion
		#region MonoBehavior functions

		void Start()
		{
			if (_onlyOnMobile && !Utils.IsMobilePlateform(true))
				return;
			MonoSingleton<ApplicationFocusEventsHandler>.Instance
				.OnApplicationLooseFocusOrPauseObservable
				.Subscribe(OnApplicationFocusChanged)
				.AddTo(gameObject);
		}

		#endregion

		#region private methods

		private void OnApplicationFocusChanged(bool pause)
		{
			if (pause)
			{
				_needToShow = true;
			}
			else
			{
				if (_needToShow)
				{
					ShowIfPossible();
					// The flag is cleared even when the option stopped the screen from showing, so
					// one blocked resume is not shown later.
					_needToShow = false;
				}
			}
		}

		private void ShowIfPossible()
		{
			if (GameResumerScreenOptions.Instance.Disabled.Value)
				return;
			GameResumerScreen.Instance.Show();
		}

		#endregion
	}
}
