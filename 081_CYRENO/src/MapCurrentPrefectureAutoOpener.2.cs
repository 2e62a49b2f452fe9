/*
 * On each enable, sets the map's selected location and prefecture to the current location. It then
 * opens the prefecture view if that prefecture has a map, or the Japan view otherwise, replacing
 * the current screen.
 */
using UIFlow;
using UnityEngine;

public class MapCurrentPrefectureAutoOpener : MonoBehaviour
{
    #region Fields
    [SerializeField] private UIScreen _prefectureViewScreen;
    [SerializeField] private UIScreen _japanViewScreen;

    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;
    [SerializeField] private LocationDataReactiveDataHolder _selectedLocation;
    [SerializeField] private LocationDataReactiveDataHolder _currentLocation;
    #endregion

    #region MonoBehaviour
    private void OnEnable()
    {
        // This must run first, because the screen choice below reads the prefecture it sets.
        InitSelectionWithCurrentLocation();

        if (_selectedPrefecture.Value == null || !_selectedPrefecture.Value.HasMap)
        {
            _japanViewScreen.OpenWithReplace();
        }
        else
        {
            _prefectureViewScreen.OpenWithReplace();
        }
    }

    private void InitSelectionWithCurrentLocation()
    {
        if (_currentLocation.Value == null)
        {
            // With no current location both selections are cleared, so the Japan view opens.
            _selectedLocation.SetValue(null);
            _selectedPrefecture.SetValue(null);
            return;
        }
        
        _selectedLocation.SetValue(_currentLocation.Value, true);
        _selectedPrefecture.SetValue(_currentLocation.Value.Prefecture, true);
    }
    #endregion
}
