/*
 * A triggerable that writes its configured location into the current-location holder and that
 * location's prefecture into the current-prefecture holder.
 */
using UnityEngine;

public class LocationSetter: MonoBehaviour, Tools.ITriggerable
{
    [SerializeField] private LocationData _location;
    [SerializeField] private LocationDataReactiveDataHolder _currentLocation;
    [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;

    /// <summary>
    /// Always false.
    /// </summary>
    public bool HasNoEffect() => false;
    public void Trigger(GameObject source) => SetLocation();

    void SetLocation()
    {
        _currentLocation.SetValue(_location);
        // The prefecture is taken from the location itself, so the two holders agree after each
        // trigger.
        _currentPrefecture.SetValue(_location.Prefecture);
    }
}
