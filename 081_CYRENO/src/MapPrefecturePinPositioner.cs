/*
 * Positions a prefecture pin on an overall map from the prefecture held by _prefecture. The pin
 * starts hidden, and each change shows it only for a non-null prefecture whose IsOnMap is true,
 * placing it by converting MinimapPosition against the fixed JapanMapSpriteSize inside
 * _mapTransform. When _forceRefreshAfterSomeFrame is set, a refresh five frames after Start
 * repeats the placement for the value held at that moment.
 */
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

public class MapPrefecturePinPositioner : MonoBehaviour
{
    private static readonly Vector2 JapanMapSpriteSize = new Vector2(50, 50);

    [SerializeField] private PrefectureDataReactiveDataHolder _prefecture = null;
    [SerializeField] private RectTransform _mapTransform = null;
    [SerializeField, Tooltip("Can be usefull if the rect tranform didnt have time to be fully setup")] private bool _forceRefreshAfterSomeFrame = false;

    private RectTransform _rectTransform = null;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        // Hidden before subscribing, so nothing shows until a prefecture passes the checks in
        // OnPrefectureChanged.
        Show(false);

        _prefecture.Property.Subscribe(OnPrefectureChanged).AddTo(gameObject);

        if (_forceRefreshAfterSomeFrame)
        {
            Observable.TimerFrame(5).Subscribe(_ => ForceRefresh()).AddTo(gameObject);
        }
    }

    private void ForceRefresh()
    {
        OnPrefectureChanged(_prefecture.Value);
    }

    private void OnPrefectureChanged(PrefectureData prefecture)
    {
        if (prefecture == null || !prefecture.IsOnMap)
        {
            Show(false);
            return;
        }

        Show(true);

        Vector2 relativePosition = prefecture.MinimapPosition;

        _rectTransform.localPosition = relativePosition.GetLocalPositionInsideImage(JapanMapSpriteSize, _mapTransform);
    }


    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
