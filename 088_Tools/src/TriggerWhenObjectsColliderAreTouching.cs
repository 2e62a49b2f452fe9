/*
 * Polls every frame whether each object collider touches its target. It fires once per touching
 * period and runs the check at most once per _checkDelaySec.
 */
using System;
using UnityEngine;

namespace Tools
{
    internal sealed class TriggerWhenObjectsColliderAreTouching : BaseTrigger
    {
        [SerializeField] private ObjectAndTarget[] _objects;
        [SerializeField] private float _checkDelaySec = 0.2f;
        [SerializeField] private bool _triggerOnlyOnce;
        [SerializeField, Tooltip("If true, will override the _triggerOnlyOnce case if the objects are separated again")] private bool _allowRetriggerIfObjectsAreFarAgain;

        private bool _wasTriggered;
        private float _lastCheckTime;

        private void Update()
        {
            // Evaluated every frame, before the throttle, so the retrigger reset can see a
            // separation that happens between throttled checks.
            var areAllCloseEnought = AreAllCloseEnought();

            if (!areAllCloseEnought && _allowRetriggerIfObjectsAreFarAgain)
            {
                _wasTriggered = false;
            }

            // With _triggerOnlyOnce and no retrigger allowance, nothing ever clears the flag, so
            // the trigger fires once for the component's lifetime.
            if (_wasTriggered && _triggerOnlyOnce)
            {
                return;
            }

            // _lastCheckTime starts at 0, so the first check waits until Time.time reaches the
            // delay. For example, with 0.2 the earliest fire is at 0.2 s.
            if (Mathf.Abs(_lastCheckTime - Time.time) < _checkDelaySec)
            {
                return;
            }

            _lastCheckTime = Time.time;

            if (!_wasTriggered & areAllCloseEnought)
            {
                Trigger();
                _wasTriggered = true;
                return;
            }

            // Without _triggerOnlyOnce, a separation seen at a check clears the flag, so the next
            // touching check fires again.
            if (!areAllCloseEnought)
            {
                _wasTriggered = false;
            }
        }

        private bool AreAllCloseEnought()
        {
            // An empty array counts as all touching, so the trigger fires at the first check.
            foreach (var obj in _objects)
            {
                if (!IsNearEnought(obj))
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsNearEnought(ObjectAndTarget obj)
        {
            return obj.ObjectCollider.IsTouching(obj.TargetCollider);
        }


        [Serializable]
        private class ObjectAndTarget
        {
            public Collider2D ObjectCollider;
            public Collider2D TargetCollider;
        }
    }
}
