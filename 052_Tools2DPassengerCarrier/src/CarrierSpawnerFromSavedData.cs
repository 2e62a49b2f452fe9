/*
 * Restores a carrier after a scene load from the saved player position and carrier data. Start
 * runs Init either at once or at the end of the current frame, and Init goes on only once the
 * position data is initialized. If the saved position belongs to this scene and the saved carrier
 * key equals this carrier's key, the carrier is moved to the saved player position and its
 * interactable boards its passengers. If the position is unknown or from another scene, a safe
 * spawn point may be asked to Teleport and the saved carrier key is cleared.
 */
using System.Linq;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;
using SceneTools;

namespace Tools2D.PassengerCarrier
{
    public class CarrierSpawnerFromSavedData : MonoBehaviour
    {
        [SerializeField]
        PassengerCarrier _carrier;
        [SerializeField]
        CarrierInteractable _relatedInteraction;
        [SerializeField]
        GameSceneList _sceneList;
        [SerializeField]
        SceneTagSaveData _sceneSavedData;
        [SerializeField]
        PlayerPositionSavedDataHolder _positionSavedData;
        [SerializeField]
        PassengerCarrierSavedDataHolder _carrierData;
        [SerializeField, TagSelector]
        string _tag = "Player";
        [SerializeField]
        SpawnPointVariable _spawnPointVariable;
        [SerializeField]
        bool _delayFrameForInit;

        void Start()
        {
            if (_delayFrameForInit)
            {
                Observable.TimerFrame(0, FrameCountType.EndOfFrame).Subscribe(_ => Init()).AddTo(gameObject);
            }
            else
            {
                Init();
            }
        }

        void Init()
        {
            if (!_positionSavedData.IsInitialized()) return;

            RefreshPositionFromSavedData();
        }

        void RefreshPositionFromSavedData()
        {
            if (!IsSavedPositionOk())
            {
                TeleportToSafestPositionIfPossible();
                _carrierData.Clear();
                return;
            }

            if (_carrierData.CarrierKey != _carrier.Key) return;

            Vector2 pos = _positionSavedData.PlayerWordPosition;
            _carrier.transform.position = pos;
            _relatedInteraction.Boarding();
        }

        bool IsSavedPositionOk()
        {
            return _positionSavedData.IsUnknow()
                ? false
                : _sceneList.GetTag(gameObject.scene.path) == _positionSavedData.SceneTag;
        }

        void TeleportToSafestPositionIfPossible()
        {
            if (_spawnPointVariable.IsDefined()) return;

            // Used only when no spawn point variable is defined. It takes the first safe
            // SpawnPointHandler found whose tag matches _tag, and does nothing if there is none.
            var safeSpawnPoint = FindObjectsOfType<SpawnPointHandler>()
                .Where(s => s.IsSafe && s as ITag != null && (s as ITag).Tag == _tag)
                .FirstOrDefault();
            if (safeSpawnPoint != null)
            {
                safeSpawnPoint.Teleport();
            }
        }

    }
}
