/*
 * Each time it is enabled, copies the current location and its prefecture into the selection
 * holders. It then opens the prefecture map screen, or the Japan map when no prefecture is
 * selected or the prefecture has no map.
 */
using UIFlow;
using UnityEngine;

public class MapCurrentPrefectureAutoOpener : MonoBehaviour
{
    #region Private member variables

    [SerializeField] private UIScreen _prefectureViewScreen = default;
    [SerializeField] private UIScreen _japanViewScreen = default;

    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture = default;
    [SerializeField] private LocationDataReactiveDataHolder _selectedLocation = default;
    [SerializeField] private LocationDataReactiveDataHolder _currentLocation = default;

    #endregion

    private void OnEnable()
    {
        InitSelectionWithCurrentLocation();
        
        if (_selectedPrefecture.Value == null || !_selectedPrefecture.Value.HasMap) _japanViewScreen.OpenWithReplace();
        else _prefectureViewScreen.OpenWithReplace();
    }

    private void InitSelectionWithCurrentLocation()
    {
        if (_currentLocation.Value == null)
        {
            // Without a current location both selections are cleared, which leads OnEnable to open
            // the Japan view.
            _selectedLocation.SetValue(null);
            _selectedPrefecture.SetValue(null);
            return;
        }
        _selectedLocation.SetValue(_currentLocation.Value, true);
        _selectedPrefecture.SetValue(_currentLocation.Value.Prefecture, true);
    }
}
