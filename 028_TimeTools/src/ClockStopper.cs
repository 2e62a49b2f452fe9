/*
 * Trigger target that pauses the ClockUpdater found on this object or a parent.
 */
using Tools;
using UnityEngine;

namespace TimeTools
{
	internal sealed class ClockStopper : MonoBehaviour, ITriggerable
	{
		public bool HasNoEffect()
		{
			return false;
		}

		public void Trigger(GameObject source)
		{
			GetComponentInParent<ClockUpdater>()
				.StopClock();
		}
	}
}
