/*
 * Fires the base trigger when a follower object comes within _distanceDetectionArea of each
 * transform in _path in order. Progress is the current checkpoint and its index; past the first
 * checkpoint, straying farther than _maxPathDeviation from the next one restarts from the start,
 * and finishing the path fires and restarts as well.
 */
using Tools;
using UnityEngine;

namespace Tools2D
{
    internal sealed class TriggerOn2DPathFollowed : BaseTrigger
    {
        [SerializeField]
        GameObject _pathFollowerObject;
        [SerializeField]
        Transform[] _path;
        [SerializeField]
        float _distanceDetectionArea = 1f;
        [SerializeField]
        float _maxPathDeviation = 5f;

        Transform _currentCheckpoint;
        int _currentCheckpointIndex;

        private void Update()
        {
            // A null checkpoint means the path restarts at index 0 on this frame.
            if (_currentCheckpoint == null && _path.Length > 0)
            {
                _currentCheckpoint = _path[0];
                _currentCheckpointIndex = 0;
            }

            if (_currentCheckpoint == null || _pathFollowerObject == null)
                return;


            var distance = Vector2.Distance(_pathFollowerObject.transform.position, _currentCheckpoint.position);
            // The first checkpoint has no deviation limit, so the follower may approach it from
            // any distance.
            if (_currentCheckpointIndex > 0 && distance > _maxPathDeviation)
            {
                ResetPath();
                return;
            }

            if(distance <= _distanceDetectionArea)
            {
                // Example: with three checkpoints, reaching the one at index 2 fires.
                if(_currentCheckpointIndex < _path.Length - 1)
                {
                    _currentCheckpointIndex++;
                    _currentCheckpoint = _path[_currentCheckpointIndex];
                }
                else
                {
                    // The trigger gets null as its source.
                    Trigger(null);
                    ResetPath();
                }
            }
        }

        private void ResetPath()
        {
            _currentCheckpoint = null;
            _currentCheckpointIndex = 0;
        }

        private bool IsCloseEnought(Transform checkpoint)
        { 
            return Vector2.Distance(_pathFollowerObject.transform.position, checkpoint.position) <= _distanceDetectionArea;
        }
    }
}
