/*
 * Places pooled markers over the map of the selected prefecture. On each prefecture change it
 * releases all active markers, then takes one for each location visible on the map. It gives each
 * marker its location data and sizes and positions it from the location's pixel rectangle, scaled
 * into the map image.
 */
using System.Linq;
using Tools;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(PrefabBasedPoolHandler))]
public class LocationsInPrefectureInstantier : MonoBehaviour
{
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;
    [SerializeField] private RectTransform _mapTransform;

    private PrefabBasedPoolHandler _pool;

    private void Awake()
    {
        _pool = GetComponent<PrefabBasedPoolHandler>();
    }

    private void Start()
    {
        // frame timer to be sure that pool is init
        Observable.TimerFrame(5).Subscribe(_ => ListenToPrefectureChanges()).AddTo(gameObject);
    }

    private void ListenToPrefectureChanges()
    {
        _selectedPrefecture.Property.Subscribe(OnPrefectureChanged).AddTo(gameObject);
    }

    private void OnPrefectureChanged(PrefectureData prefectureData)
    {
        // Release runs before the null checks, so a null prefecture or a null location array
        // leaves the map empty.
        _pool.ReleaseActiveElements();
        if (prefectureData == null) return;
        LocationData[] locations = prefectureData.Locations;
        if (locations == null) return;
        foreach (var location in locations.Where(l => l.VisibleOnMap))
        {
            GameObject go = _pool.Get();
            go.GetComponent<LocationDataContainer>().SetValue(location);
            SetSizeAndPosition(go, location, prefectureData);
        }
    }

    private void SetSizeAndPosition(GameObject element, LocationData location, PrefectureData prefecture)
    {
        // MapIndicatorRect in pixels
        Rect mapIndicatorRect = location.GetMapIndicatorPixelRect();

        Vector2 localPositionInsideImage = mapIndicatorRect.position.GetLocalPositionInsideImage(prefecture.MapSize, _mapTransform);

        RectTransform rt = element.GetComponent<RectTransform>();
        rt.localPosition = localPositionInsideImage;

        // Size is converted the same way as position: from map pixels, against the prefecture's
        // MapSize, into the map transform's local units.
        Vector2 size = (mapIndicatorRect.size * Vector2.one).GetLocalSizeInsideImage(prefecture.MapSize, _mapTransform);
        rt.sizeDelta = size;
    }
}
