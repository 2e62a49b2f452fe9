/*
 * Turns the LocationData of its GameObject into a view model for a map marker and passes it to the
 * ModelContainer. Undiscovered or in-development locations get a locked model whose click opens a
 * tooltip. Other locations get a model that selects the location on click, shows a name for towns
 * and districts and adds padding to small markers. The data subscription lasts only while the
 * component is enabled.
 */
using System;
using Tooltips;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(ModelContainer))]
[RequireComponent(typeof(LocationDataContainer))]
public class LocationOnMapViewModelSetter : MonoBehaviour
{
    [SerializeField] private TooltipBlueprint _tooltip = default;
    [SerializeField] private Optional<int> _tooltipOffset = default;
    [Header("Lock")]
    [SerializeField] private GameText _lockText = default;
    [SerializeField] private Sprite _lockIcon = default;
    [Header("In Dev")]
    [SerializeField] private GameText _devText = default;
    [SerializeField] private Sprite _developmentIcon = default;
    [Header("Other Data")]
    [SerializeField] private LocationSaveDataHolder _locationSavedData = default;
    [SerializeField] private LocationDataReactiveDataHolder _selectedLocation = default;

    private LocationDataContainer _data;
    private ModelContainer _modelContainer;
    /// <summary>
    /// Holds the current subscription. Assigning a new one disposes the previous one, and AddTo in
    /// Awake disposes it together with the GameObject.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _data = GetComponent<LocationDataContainer>();
        _modelContainer = GetComponent<ModelContainer>();
    }

    private void OnEnable() => _disposable.Disposable = _data.Property.Subscribe(OnLocationDataChanged);

    private void OnDisable() => _disposable.Disposable?.Dispose();

    private void OnLocationDataChanged(LocationData location) => _modelContainer.SetValue(GenerateViewModel(location));

    private object GenerateViewModel(LocationData location)
    {
        // A null location clears the marker by passing null on.
        if (location == null) return null;

        // Development status wins over discovery: an in-development location shows the development
        // icon and text even if it has been found.
        if (!_locationSavedData.IsLocationFound(location) || location.IsInDevelopment)
        {
            return new LocationOnMapLockedViewModel(
                location.IsInDevelopment ? _developmentIcon : _lockIcon,
                () => OpenLockTooltip(location.IsInDevelopment)
            );   
        }
            

        UnityAction onClick = () => _selectedLocation.SetValue(location);
        var locationName = location.IsTown || location.IsDistrict ? location.GetLocationName() : "";
        // Markers of size 2 or less get -50 on all four sides, so size 2 gives (-50, -50, -50,
        // -50); larger markers get none.
        var padding = location.RealSizeOnMap <= 2 ? -50 * Vector4.one : Vector4.zero;

        return new LocationOnMapViewModel(onClick, locationName, padding);

    }

    private void OpenLockTooltip(bool isInDev) =>
        MonoSingleton<TooltipManager>.Instance.Create(_tooltip)
            .SetText((string) (isInDev ? _devText : _lockText))
            .SetVerticalOffset(_tooltipOffset.Enabled ? _tooltipOffset.Value : GetComponent<RectTransform>().rect.height)
            .Show();
}
