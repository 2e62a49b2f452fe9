/*
 * Places a pin on a map image at the minimap position of the prefecture held by _prefecture, and
 * hides it when there is none or the prefecture is not on the map. The pin starts hidden in Start
 * and is shown by the subscription callback. An optional refresh five frames later repeats the
 * placement.
 */
using Tools;
using UnityEngine;
using UniRx;

public class MapPrefecturePinPositioner : MonoBehaviour
{
    [SerializeField] PrefectureDataReactiveDataHolder _prefecture;
    [SerializeField] RectTransform _mapTransform;
    [SerializeField, Tooltip("Can be usefull if the rect tranform didnt have time to be fully setup")] bool _forceRefreshAfterSomeFrame;

    RectTransform _rectTransform;
    /// <summary>
    /// The fixed image size that MinimapPosition is measured against when it is converted into the
    /// local space of _mapTransform.
    /// </summary>
    static readonly Vector2 JapanMapSpriteSize = new Vector2(50, 50);

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    void Start() {
        Show(false);

        _prefecture.Property.Subscribe(OnPrefectureChanged).AddTo(gameObject);

        if (_forceRefreshAfterSomeFrame)
            Observable.TimerFrame(5).Subscribe(_ => ForceRefresh()).AddTo(gameObject);
    }

    void ForceRefresh()
    {
        OnPrefectureChanged(_prefecture.Value);
    }

    void OnPrefectureChanged(PrefectureData prefecture)
    {
        if (prefecture == null || !prefecture.IsOnMap)
        {
            Show(false);
            return;
        }

        Show(true);

        var positionOnTheMap = prefecture.MinimapPosition;

        var posOnMap = RectTransformUtils.GetLocalPositionInsideImage(positionOnTheMap, JapanMapSpriteSize, _mapTransform);

        _rectTransform.localPosition = posOnMap;
    }

    void Show(bool show) => gameObject.SetActive(show);
}
