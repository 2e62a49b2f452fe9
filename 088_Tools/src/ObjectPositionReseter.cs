/*
 * Triggerable that records a target object's world position in Awake and moves the object back
 * there each time it is fired.
 */
using UnityEngine;

namespace Tools
{
    internal sealed class ObjectPositionReseter : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private GameObject _object;

        private Vector3 _initPosition;
        private bool _init;

        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            _initPosition = _object.transform.position;
            _init = true;
        }

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            // Guards against a trigger that arrives before Awake, which would otherwise apply the
            // default zero vector as the position.
            if (!_init)
                return;

            ResetPosition();
        }

        void ResetPosition()
        {
            _object.transform.position = _initPosition;
        }
    }
}
