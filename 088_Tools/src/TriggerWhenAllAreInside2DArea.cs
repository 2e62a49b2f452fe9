/*
 * Fires when every listed rigidbody's GameObject is inside this 2D trigger area at the same time.
 * Presence is tracked through enter and exit events.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    public class TriggerWhenAllAreInside2DArea : BaseTrigger
    {
        [SerializeField] private Rigidbody2D[] _rigibodies;

        private readonly HashSet<GameObject> _currentObjects = new HashSet<GameObject>();
        /// <summary>
        /// Both sets hold GameObjects, so two rigidbodies on the same object count as one.
        /// </summary>
        private readonly HashSet<GameObject> _objects = new HashSet<GameObject>();


        protected override void Awake()
        {
            base.Awake();
            foreach (var rigi in _rigibodies)
            {
                _objects.Add(rigi.gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!_objects.Contains(collision.gameObject))
            {
                return;
            }

            _currentObjects.Add(collision.gameObject);

            // Checked on every enter of a tracked object. Leaving and re-entering while the others
            // stay inside fires again.
            if (_currentObjects.Count == _objects.Count)
            {
                Trigger();
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            _currentObjects.Remove(collision.gameObject);
        }
    }
}
