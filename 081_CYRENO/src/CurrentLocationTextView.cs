/*
 * Shows the current location's name from the shared location holder and updates on every change
 * until the GameObject is destroyed.
 */
using TextTools;
using UniRx;
using UnityEngine;

internal sealed class CurrentLocationTextView : BasicText
{
    [SerializeField] private LocationDataReactiveDataHolder _currentLocation;

    private void Start()
    {
        _currentLocation.Property
            .Subscribe(OnCurrentLocationChanged)
            .AddTo(gameObject);
    }

    private void OnCurrentLocationChanged(LocationData location)
    {
        // A null location blanks the text instead of asking it for a name.
        if (location == null)
        {
            SetText("");
            return;
        }
        SetText(location.GetLocationName());
    }
}
