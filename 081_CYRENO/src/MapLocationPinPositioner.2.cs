/*
 * Places a pin on a map image at the pixel position of the location held by _relatedLocation. The
 * pin is hidden when there is no location or the location is not visible on the map. Updates come
 * from the reactive property subscription, from a forced refresh five frames after Start, and from
 * a forced refresh on each re-enable once Start has run.
 */
using Tools;
using UnityEngine;
using UniRx;

public class MapLocationPinPositioner : MonoBehaviour
{
    [SerializeField] LocationDataReactiveDataHolder _relatedLocation;
    [SerializeField] LocationDataReactiveDataHolder _currentLocation;
    [SerializeField] bool _dontShowIfFirstLocationIsCurrentLocation;
    [SerializeField] RectTransform _mapTransform;

    RectTransform _rectTransform;

    /// <summary>
    /// Set at the end of Start so that OnEnable skips the refresh on the first enable, which runs
    /// before Start has subscribed.
    /// </summary>
    bool _isInit;
    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    void Start() {

        _relatedLocation.Property.Subscribe(l => {
            OnLocationChanged(l);
        }).AddTo(gameObject);

        Observable.TimerFrame(5).Subscribe(_ => {
            ForceRefresh();
        }).AddTo(gameObject);

        _isInit = true;
    }

    void ForceRefresh()
    {
        OnLocationChanged(_relatedLocation.Value, true);
    }

    void OnEnable()
    {
        if(_isInit) ForceRefresh();
    }

    void OnLocationChanged(LocationData location, bool isForceRefresh = false)
    {
        if (location == null || !location.VisibleOnMap)
        {
            Show(false);
            return;
        }

        // Only forced refreshes apply this check, so a change arriving through the subscription
        // shows the pin even when it is the current location.
        if(_dontShowIfFirstLocationIsCurrentLocation
            && isForceRefresh
            && location == _currentLocation.Value)
        {
            Show(false);
            return;
        }

        Show(true);

        var japanMapSize = location.Prefecture.MapSize;

        // The centre of the location's indicator rect, in prefecture map pixels, becomes a local
        // position inside _mapTransform.
        var pinPixelPosition = location.GetMapIndicatorPixelRect().Center();

        var posOnMap = RectTransformUtils.GetLocalPositionInsideImage(pinPixelPosition, japanMapSize, _mapTransform);

        _rectTransform.localPosition = posOnMap;
    }

    void Show(bool show) => gameObject.SetActive(show);
}
