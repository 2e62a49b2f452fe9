/*
 * Builds a view model for a map location marker and passes it to the sibling ModelContainer
 * whenever the sibling location data changes, listening only while enabled. Locations not yet
 * found, or still in development, get a locked model whose click opens a tooltip. All other
 * locations get a clickable model that sets the shared selected location.
 */
using Tooltips;
using Tools;
using UnityEngine;
using UniRx;
using UnityEngine.Events;

[RequireComponent(typeof(ModelContainer))]
[RequireComponent(typeof(LocationDataContainer))]
public class LocationOnMapViewModelSetter : MonoBehaviour
{
    [SerializeField] private TooltipBlueprint _tooltip;
    [SerializeField] private Optional<int> _tooltipOffset;
    
    [Header("Lock")]
    [SerializeField] private GameText _lockText;
    [SerializeField] private Sprite _lockIcon;
    
    [Header("In Dev")]
    [SerializeField] private GameText _devText;
    [SerializeField] private Sprite _developmentIcon;
    
    [Header("Other Data")]
    [SerializeField] private LocationSaveDataHolder _locationSavedData;
    [SerializeField] private LocationDataReactiveDataHolder _selectedLocation;

    /// <summary>
    /// Holds the one active subscription. OnEnable replaces it, and AddTo disposes it along with
    /// the GameObject.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();
    private LocationDataContainer _data;
    private ModelContainer _modelContainer;

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _data = GetComponent<LocationDataContainer>();
        _modelContainer = GetComponent<ModelContainer>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _data.Property.Subscribe(OnLocationDataChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnLocationDataChanged(LocationData location)
    {
        _modelContainer.SetValue(GenerateViewModel(location));
    }

    private object GenerateViewModel(LocationData location)
    {
        if (location == null) return null;
        if (!_locationSavedData.IsLocationFound(location) || location.IsInDevelopment)
        {
            return new LocationOnMapLockedViewModel(location.IsInDevelopment ? _developmentIcon : _lockIcon, () =>
            {
                OpenLockTooltip(location.IsInDevelopment);
            });
        }

        UnityAction onClick = () =>
        {
            _selectedLocation.SetValue(location);
        };
        // Only towns and districts show a name label; every other location gets an empty label.
        string locationName = (location.IsTown || location.IsDistrict) ? location.GetLocationName(false) : "";
        // Markers with a map size of 2 or less get -50 padding on all four sides. For example,
        // size 2 gives -50 on each side, while size 3 gives zero.
        Vector4 textPadding = location.RealSizeOnMap <= 2 ? -50 * Vector4.one : Vector4.zero;
        return new LocationOnMapViewModel(onClick, locationName, textPadding);
    }

    private void OpenLockTooltip(bool isInDev)
    {
        // The tooltip uses the configured offset when it is enabled; otherwise it uses this
        // marker's rect height.
        TooltipManager.Instance.Create(_tooltip)
            .SetText(isInDev ? _devText : _lockText)
            .SetVerticalOffset(_tooltipOffset.Enabled ? _tooltipOffset.Value : GetComponent<RectTransform>().rect.height)
            .Show();
    }
}
