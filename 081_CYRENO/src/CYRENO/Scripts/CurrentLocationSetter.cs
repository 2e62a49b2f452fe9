/*
 * Keeps the current location and prefecture holders in step with the saved scene tag. Each emitted
 * tag is looked up in the list of all locations, and a match updates both holders with that
 * location and its prefecture.
 */
using SceneTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    public class CurrentLocationSetter : MonoBehaviour
    {
        #region EXPOSED_FIELDS

        [SerializeField] private SceneTagSaveData _sceneSaveData;
        [SerializeField] private LocationDataReactiveDataHolder _currentLocation;
        [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;
        [SerializeField] private LocationDataList _allLocations;

        #endregion

        #region UNITY_CALLBACKS

        private void Start()
        {
            _sceneSaveData.SceneTagProperty
                .Subscribe(OnSceneTagChanged)
                .AddTo(gameObject);
        }

        #endregion

        #region Private methods

        private void OnSceneTagChanged(string sceneTag)
        {
            LocationData locationData = _allLocations.GetLocationFromSceneTag(sceneTag);
            // A tag that matches no location leaves both holders untouched, so the previous
            // location stays current.
            if (locationData == null)
            {
                return;
            }

            // The location is set before its prefecture, and both receive the same false flag.
            _currentLocation.SetValue(locationData, false);
            _currentPrefecture.SetValue(locationData.Prefecture, false);
        }

        #endregion
    }
}
