/*
 * Shows a marker at the point a parent click-to-move controller starts walking toward, and hides
 * it when that walk completes; the marker starts hidden.
 */
using UniRx;
using UnityEngine;


namespace Tools2D.Walk.View
{
	sealed class ClickToMoveIndicatorView : MonoBehaviour
	{
		private Vector2   _position  ;
		private bool      _hasTarget ;


	// Lifecycle

		void Start()
		{
			var controller = GetComponentInParent<ClickToMoveController>();
			controller.WalkCompleted        .Subscribe( b => HideIndicator()           ) .AddTo(gameObject);
			controller.StartsToMoveToObservable.Subscribe( ShowIndicator )               .AddTo(gameObject);
			HideIndicator();
		}

		void LateUpdate()
		{
			// World position is set every frame, so the marker stays on the target point even if a
			// parent transform moves.
			if (_hasTarget) transform.position = _position;
		}


	// Instance methods

		private void ShowIndicator(Vector2 position)
		{
			_hasTarget  = true;
			_position   = position;
			gameObject.SetActive(true);
		}

		private void HideIndicator()
		{
			_hasTarget = false;
			gameObject.SetActive(false);
		}
	}
}
