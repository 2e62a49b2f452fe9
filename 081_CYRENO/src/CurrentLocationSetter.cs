/*
 * Keeps the shared current location and prefecture in step with the active scene. Each scene tag
 * pushed by the save data is matched to the first location related to it, and a tag with no match
 * leaves both values unchanged.
 */
using SceneTools;
using UniRx;
using UnityEngine;

public class CurrentLocationSetter : MonoBehaviour
{
    [SerializeField]
    private SceneTagSaveData _sceneSaveData;

    [SerializeField] private LocationDataReactiveDataHolder _currentLocation;
    [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;
    [SerializeField] private LocationDataList _allLocations;

    private void Start()
    {
        // AddTo ties the subscription to this GameObject, so it is disposed when the object is
        // destroyed.
        _sceneSaveData.SceneTagProperty.Subscribe(OnSceneTagChanged).AddTo(gameObject);
    }

    private void OnSceneTagChanged(string sceneTag)
    {
        LocationData location = _allLocations.GetLocationFromSceneTag(sceneTag);
        if (location == null)
            return;
        _currentLocation.SetValue(location, false);
        _currentPrefecture.SetValue(location.Prefecture, false);
    }
}
