/*
 * Holds the player's last position and scene tag as a ScriptableObject save slot, converting to
 * and from SerializablePlayerPositionSavedData for the JSON-based base class. UpdatePlayerPosition
 * changes the in-memory values and can save right away, while Load, ToSerializableData and
 * ClearContent are the base class's hooks for reading, writing and resetting.
 */
using SaveSystem;
using System;
using UnityEngine;

namespace Tools2D
{
    [CreateAssetMenu(menuName = "Scriptables/Save/2D Player Position")]
    public class PlayerPositionSavedDataHolder : JsonBasedSaveData<SerializablePlayerPositionSavedData>
    {
        /// <summary>
        /// Sentinel meaning no known position.
        /// </summary>
        public readonly static Vector2 UnknownPosition = new Vector2(float.NegativeInfinity, float.NegativeInfinity);

        private Vector2 _playerPosition;
        private string _sceneTag;

        public Vector2 PlayerWordPosition => _playerPosition;
        public string SceneTag => _sceneTag;

        public bool IsUnknow()
        {
            // Only x is tested; half of negative infinity is still negative infinity, so only that
            // exact x counts as unknown.
            return _playerPosition.x <= UnknownPosition.x / 2f;
        }

        public void UpdatePlayerPosition(Vector2 position, string sceneTag, bool save = true)
        {
            // When nothing changed, both the update and the save are skipped.
            if (_playerPosition == position && sceneTag == _sceneTag)
                return;

            _sceneTag = sceneTag;
            _playerPosition = position;

            if(save)
                Save();
        }

        public override void Load(SerializablePlayerPositionSavedData data)
        {
            if(data == null)
            {
                // A null record leaves the scene tag unchanged.
                _playerPosition = UnknownPosition;
                return;
            }
            _playerPosition = new Vector2(data.X, data.Y);
            _sceneTag = data.S;
        }

        protected override SerializablePlayerPositionSavedData ToSerializableData()
        {
            return new SerializablePlayerPositionSavedData
            {
                X = _playerPosition.x,
                Y = _playerPosition.y,
                S = _sceneTag
            };
        }

        protected override void ClearContent()
        {
            _playerPosition = UnknownPosition;
            _sceneTag = "";
        }
    }

    [Serializable]
    public class SerializablePlayerPositionSavedData
    {
        public float X;
        public float Y;
        /// <summary>
        /// S carries the scene tag.
        /// </summary>
        public string S;
    }
}
