/*
 * A button that, when clicked, asks a parent WalkManager to walk in its serialized direction,
 * passing along its serialized speed modifier.
 */
using UnityEngine;

using UITools;
using Tools2D.Direction;


namespace Tools2D.Walk.View
{
    sealed class WalkToDirectionButton : BasicButton
    {
    // Serializable Fields

		[SerializeField ]      Direction2D    _direction               ;
		[SerializeField ]      float          _speedModifier   = 1.0f  ;


    // Private Fields

		private WalkManager   _walkManager ;


    // Lifecycle

		void Awake()
		{
			// Looked up once in Awake, so the button must already sit under a WalkManager by then.
			_walkManager = GetComponentInParent<WalkManager>();
		}


    // Instance Methods

		protected override void ClickAction()
		{
			_walkManager.WalkTo(_direction, _speedModifier);
		}
	}
}
