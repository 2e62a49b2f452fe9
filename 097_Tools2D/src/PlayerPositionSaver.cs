/*
 * Pushes this object's position and the current scene's tag into a PlayerPositionSavedDataHolder
 * at most once per SaveRate seconds while it moves, and again on disable or when the holder
 * unloads. _autoSave decides whether the periodic updates also save; the disable and unload paths
 * always save, but only after a periodic update has set _isInit.
 */
using System;
using UnityEngine;
using Tools;
using UniRx;
using SceneTools;

namespace Tools2D
{
    public class PlayerPositionSaver : MonoBehaviour
    {
        const float SaveRate = 1f; 

        [SerializeField]
        private PlayerPositionSavedDataHolder _playerData;
        [SerializeField]
        private GameSceneList _gameSceneList;
        [SerializeField]
        private bool _autoSave;

        /// <summary>
        /// Starts at positive infinity so the first Update always sees a change.
        /// </summary>
        Vector3 _lastPosition = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
        float _lastSaveTime;
        string _currentSceneTag;
        bool _isInit;

        private void Start()
        {
            RefreshCurrentSceneTag();
            // Flushes an unsaved move before the holder unloads, then clears _isInit so no flush
            // happens again until movement is recorded.
            _playerData.OnDataUnload
                .Subscribe(_ =>
                {
                    SaveIfNeededAndPossible();
                    _isInit = false;
                })
                .AddTo(gameObject);
          
        }

        private void RefreshCurrentSceneTag()
        {
            _currentSceneTag = _gameSceneList.GetTag(gameObject.scene.path);
        }

        void Update()
        {
            if (_lastPosition == transform.position)
                return;

            // Example: with SaveRate 1 and a last save at 3.2 s, moves are ignored until Time.time
            // reaches 4.2 s.
            if (Time.time >= _lastSaveTime + SaveRate)
            {
                _isInit = true;
                SavePosition(_autoSave);
            }
        }

        private void OnDisable()
        {
            SaveIfNeededAndPossible();
        }

        private void SaveIfNeededAndPossible()
        {
            if (!_isInit)
                return;

            if (_lastPosition == transform.position)
                return;

            SavePosition(true);
        }

        private void SavePosition(bool save)
        {
            // The tag is looked up again if the lookup in Start gave null or empty.
            if (string.IsNullOrEmpty(_currentSceneTag))
                RefreshCurrentSceneTag();

            var position = transform.position;
            _playerData.UpdatePlayerPosition(position, _currentSceneTag, save);
            _lastSaveTime = Time.time;
            _lastPosition = position;
        }

        public void SavePosition()
        {
            SavePosition(true);
        }
    }
}
