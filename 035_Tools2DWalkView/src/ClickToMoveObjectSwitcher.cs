/*
 * Shows one of two serialized objects depending on the global click-to-move option, and switches
 * them each time the option changes.
 */
using UnityEngine;
using UniRx;


namespace Tools2D.Walk.View
{
	sealed class ClickToMoveObjectSwitcher : MonoBehaviour
	{
	// Serialized Fields

		[SerializeField]      GameObject   _clickToMoveObject;
		[SerializeField]      GameObject   _other            ;


	// Lifecycle

		void Awake()
		{
			WalkOptions.Instance.ClickToMoveEnabled.Property
				.Subscribe(Switch).AddTo(gameObject);
		}


	// Instance Methods

		private void Switch(bool  isClickToMove)
		{
			// The two objects are set opposite to each other, so exactly one is active.
			_clickToMoveObject.SetActive(isClickToMove);
			_other            .SetActive(!isClickToMove);
		}
	}
}
