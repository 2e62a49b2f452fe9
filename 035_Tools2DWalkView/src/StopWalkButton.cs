/*
 * A button that stops the walk run by a parent WalkManager when clicked, or also when it is
 * disabled if the flag is set.
 */
using UITools;
using UnityEngine;

namespace Tools2D.Walk.View
{
	sealed class StopWalkButton : BasicButton
	{
	// Serializable Fields

		[SerializeField]      bool            _autoStopOnDisable  ;


	// Private Fields

		private WalkManager   _walkManager ;


	// Lifecycle

		void Awake()
		{
			// Looked up once here, so the button must sit under a WalkManager when it wakes.
			_walkManager = GetComponentInParent<WalkManager>();
		}

		void OnDisable()
		{
			if (_autoStopOnDisable) Stop();
		}


	// Instance Methods

		protected override void ClickAction()
		{
			Stop();
		}

		private void Stop()
		{
			_walkManager.Stop();
		}
	}
}
