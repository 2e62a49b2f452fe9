/*
 * Places one pooled marker for each visible location of the selected prefecture on its map image.
 * Each change of the selected prefecture first releases every active marker. Then, for each
 * location with VisibleOnMap set, it takes a marker from the pool, gives it the location and
 * converts the location's pixel rectangle into a local position and size on the map transform.
 */
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(PrefabBasedPoolHandler))]
public class LocationsInPrefectureInstantier : MonoBehaviour
{
    #region Private member variables

    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture = default;
    [SerializeField] private RectTransform _mapTransform = default;

    private PrefabBasedPoolHandler _pool;

    #endregion

    #region MonoBehaviour implementation

    private void Awake()
    {
        _pool = GetComponent<PrefabBasedPoolHandler>();
    }

    private void Start()
    {
        // The prefecture subscription starts only five frames after Start, so no marker is built
        // during those frames.
        Observable.TimerFrame(5).Subscribe(_ => ListenToPrefectureChanges()).AddTo(gameObject);
    }

    #endregion

    private void ListenToPrefectureChanges()
    {
        _selectedPrefecture.Property.Subscribe(OnPrefectureChanged).AddTo(gameObject);
    }

    private void OnPrefectureChanged(PrefectureData prefectureData)
    {
        // Released before the null checks, so a null prefecture or one without locations leaves
        // the map empty.
        _pool.ReleaseActiveElements();
        if (prefectureData == null) return;

        var locations = prefectureData.Locations;
        if (locations == null) return;
        
        foreach (var location in prefectureData.Locations)
        {
            if (!location.VisibleOnMap) continue;
            
            var element = _pool.Get();
            element.GetComponent<LocationDataContainer>().SetValue(location);

            SetSizeAndPosition(element, location, prefectureData);
        }
    }

    private void SetSizeAndPosition(GameObject element, LocationData location, PrefectureData prefecture)
    {
        var indicatorRect = location.GetMapIndicatorPixelRect();
        // The rectangle is in pixels of the prefecture's map image of size MapSize and is mapped
        // into the local space of _mapTransform.
        var position = indicatorRect.position
            .GetLocalPositionInsideImage(prefecture.MapSize, _mapTransform);
        var rectTransform = element.GetComponent<RectTransform>();
        rectTransform.localPosition = position;

        var size = (indicatorRect.size * Vector2.one).GetLocalSizeInsideImage(prefecture.MapSize, _mapTransform);
        rectTransform.sizeDelta = size;
    }
}
