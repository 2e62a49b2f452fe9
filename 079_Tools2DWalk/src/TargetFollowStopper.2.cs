/*
 * Trigger stops the TargetFollowWalkerAI found on this object or its parents; HasNoEffect always
 * returns false.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace Tools2D.Walk
{
    /// <summary>
    /// Stop the target follow
    /// </summary>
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
            GetComponentInParent<TargetFollowWalkerAI>().Stop();
        }
    }
}
