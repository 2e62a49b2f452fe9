/*
 * Keeps a map pin placed over the location held by _relatedLocation, or hides it when there is
 * nothing to show. Start subscribes to location changes and schedules a forced refresh five frames
 * later, and each later re-enable forces another refresh. Every update either deactivates the
 * GameObject or activates it and converts the center of the location's indicator pixel rect,
 * together with its prefecture's map size, into a local position on _mapTransform.
 */
using System;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class MapLocationPinPositioner : MonoBehaviour
{
    [SerializeField] private LocationDataReactiveDataHolder _relatedLocation = null;
    [SerializeField] private LocationDataReactiveDataHolder _currentLocation = null;
    [SerializeField] private bool _dontShowIfFirstLocationIsCurrentLocation = false;

    [SerializeField] private RectTransform _mapTransform = null;

    private RectTransform _rectTransform = null;

    /// <summary>
    /// Set at the end of Start; OnEnable also runs before the first Start, and this flag keeps that
    /// first enable from refreshing before the subscription exists.
    /// </summary>
    private bool _isInit = false;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        _relatedLocation.Property.Subscribe(l => OnLocationChanged(l)).AddTo(gameObject);
        Observable.TimerFrame(5).Subscribe(_ => ForceRefresh()).AddTo(gameObject);

        _isInit = true;
    }

    private void ForceRefresh()
    {
        OnLocationChanged(_relatedLocation.Value, true);
    }

    private void OnEnable()
    {
        if (_isInit)
        {
            ForceRefresh();
        }
    }

    private void OnLocationChanged(LocationData location, bool isForceRefresh = false)
    {
        if (location == null || !location.VisibleOnMap)
        {
            Show(false);
            return;
        }

        // Only forced refreshes (the delayed one and re-enables) apply this rule; ordinary change
        // notifications pass isForceRefresh as false, so they still show the pin at the current
        // location.
        if (_dontShowIfFirstLocationIsCurrentLocation && isForceRefresh && location == _currentLocation.Value)
        {
            Show(false);
            return;
        }

        Show(true);

        Vector2 prefectureMapSize = location.Prefecture.MapSize;

        Vector2 relativeRectPosition = location.GetMapIndicatorPixelRect().Center();

        _rectTransform.localPosition = relativeRectPosition.GetLocalPositionInsideImage(prefectureMapSize, _mapTransform);
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
