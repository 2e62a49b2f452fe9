/*
 * Marks each non-null location that becomes current as discovered, and Unlock saves the list right
 * away.
 */
using UniRx;
using UnityEngine;

public class LocationSaver : MonoBehaviour
{
    [SerializeField] private LocationSaveDataHolder _savedData;
    [SerializeField] private LocationDataReactiveDataHolder _currentLocation;

    private void Start()
    {
        _currentLocation.Property.Where(l => l != null).Subscribe(l => _savedData.Unlock(l)).AddTo(gameObject);
    }
}
