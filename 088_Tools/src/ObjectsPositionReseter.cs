/*
 * Triggerable that records the world position of each listed object in Awake and restores all of
 * them when fired.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    internal sealed class ObjectsPositionReseter : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private GameObject[] _objects;
        private readonly Dictionary<GameObject, Vector3> _initPositions = new();
        private bool _init;

        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            foreach (var go in _objects)
            {
                // Keyed by object, so a duplicate entry stores that object's one position, and
                // restoring it twice gives the same result.
                _initPositions[go] = go.transform.position;
            }

            _init = true;
        }

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            // Before Awake the dictionary is empty and the lookups in ResetPosition would throw,
            // hence this flag.
            if (!_init)
                return;

            ResetPosition();
        }

        void ResetPosition()
        {
            foreach (var go in _objects)
            {
                go.transform.position = _initPositions[go];
            }
        }
    }
}
