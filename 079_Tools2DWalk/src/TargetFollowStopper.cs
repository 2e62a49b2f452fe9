/*
 * Stops the TargetFollowWalkerAI on this object or a parent whenever it is triggered; HasNoEffect
 * never reports it as inactive.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Walk
{
    public class TargetFollowStopper : MonoBehaviour, ITriggerable
    {
        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            StopFollow();
        }

        private void StopFollow()
        {
            var follower = GetComponentInParent<TargetFollowWalkerAI>();
            follower.Stop();
        }
    }
}
