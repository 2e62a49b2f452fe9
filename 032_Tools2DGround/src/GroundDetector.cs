/*
 * Tracks which ground this object's trigger overlaps and publishes it as a reactive value.
 * Entering a collider with the ground tag and a data container adds its data to a list and makes
 * it current. Leaving removes that data and falls back to the most recently entered ground still
 * in the list, or null when none remain.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Tools2D.Ground
{
    public class GroundDetector : MonoBehaviour
    {
        public IReactiveProperty<GroundData> CurrentGround => _currentGround;

        [SerializeField] private string _groundTag = "Ground";

        private readonly ReactiveProperty<GroundData> _currentGround = new ReactiveProperty<GroundData>();
        private readonly List<GroundData> _groundsObjects = new List<GroundData>();

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!IsGround(collision))
                return;

            var dataContainer = collision.GetComponent<GroundDataContainer>();
            if (dataContainer == null) return;

            var groundData = dataContainer.GetData();
            // Duplicates are kept. If two colliders share one asset, it is added twice, and Remove
            // drops only one entry, so that ground stays current until both are left.
            _groundsObjects.Add(groundData);
            _currentGround.Value = groundData;
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (!IsGround(collision))
                return;

            var groundData = collision.GetComponent<GroundDataContainer>();
            if (groundData != null)
                _groundsObjects.Remove(groundData.GetData());

            if (_groundsObjects.Count == 0)
            {
                _currentGround.Value = null;
                return;
            }

            _currentGround.Value = _groundsObjects[_groundsObjects.Count - 1];
        }

        private bool IsGround(Collider2D collider) => collider.gameObject.tag == _groundTag;
    }
}
