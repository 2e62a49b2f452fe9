/*
 * On Start, places this object at the saved player position when the holder is initialized, the
 * position is known and its scene tag matches this scene's tag from the scene list. Otherwise, if
 * the spawn point variable is not defined, the first safe SpawnPointHandler whose tag equals _tag
 * is asked to teleport. After a successful placement, the required PlayerPositionSaver saves at
 * once.
 */
using SaveSystem;
using SceneTools;
using System.Linq;
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace Tools2D
{
    [RequireComponent(typeof(PlayerPositionSaver))]
    public class PlayerSpawnerFromSavedData : MonoBehaviour
    {
        [TagSelector]
        [SerializeField]
        private string _tag = "Player";
        [SerializeField]
        private GameSceneList _sceneList;
        [SerializeField]
        private PlayerPositionSavedDataHolder _playerSavedData;
        [SerializeField]
        private SpawnPointVariable _spawnPointVariable;

        private void Start()
        {
            // Without initialized data nothing is moved.
            if (!_playerSavedData.IsInitialized())
                return;

            RefreshPositionFromSavedData();
        }

        private void RefreshPositionFromSavedData()
        {
            if (!IsSavedPositionOk())
            {
                TeleportToSafestPositionIfPossible();
                return;
            }

            Vector2 position = GetSpawnPosition();
            transform.position = position;
            // Saving at once stores the restored position with this scene's tag.
            GetComponent<PlayerPositionSaver>().SavePosition();
        }

        private void TeleportToSafestPositionIfPossible()
        {
            if (!_spawnPointVariable.IsDefined())
            {
                // FindObjectsOfType returns objects in no guaranteed order, so with several
                // matches the chosen handler is not fixed.
                var safestSpawnPoint = FindObjectsOfType<SpawnPointHandler>()
                    .Where(s => s.IsSafe && s is ITag && ((ITag)s).Tag == _tag)
                    .FirstOrDefault();

                if (safestSpawnPoint != null)
                {
                    safestSpawnPoint.Teleport();
                    return;
                }
            }
        }

        private bool IsSavedPositionOk()
        {
            if(!_playerSavedData.IsUnknow() 
                && _sceneList.GetTag(gameObject.scene.path) == _playerSavedData.SceneTag)
                return true;
            return false;
        }

        protected Vector2 GetSavePosition()
        {
            return _playerSavedData.PlayerWordPosition;
        }

        /// <summary>
        /// Subclasses can override this to change the spawn point; by default it is the saved
        /// position.
        /// </summary>
        protected virtual Vector2 GetSpawnPosition()
        {
            return GetSavePosition();
        }
    }
}
