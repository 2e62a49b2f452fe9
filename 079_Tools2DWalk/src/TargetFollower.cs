/*
 * When triggered with a target set, moves itself onto the target's position and has a
 * TargetFollowWalkerAI follow it. The AI is the serialized one if that option is enabled,
 * otherwise the first found on this object or a parent; Cancel stops that same AI.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Walk
{
    internal sealed class TargetFollower : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private GameObject _target;
        [SerializeField]
        private Optional<TargetFollowWalkerAI> _ai;
        public bool HasNoEffect()
        {
            return _target == null;
        }

        public void Trigger(GameObject source)
        {
            if (HasNoEffect())
            {
                return;
            }
            Follow();
        }

        private void Follow()
        {
            gameObject.transform.position = _target.transform.position;
            GetAI().FollowTarget(_target);
        }

        public void Cancel()
        {
            GetAI().Stop();
        }

        private TargetFollowWalkerAI GetAI()
        {
            if (_ai.Enabled)
            {
                return _ai.Value;
            }
            return GetComponentInParent<TargetFollowWalkerAI>();
        }
    }
}
