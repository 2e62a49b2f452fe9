/*
 * Shows the selected prefecture's map sprite while the component is enabled. It ignores null
 * prefectures and those without a map.
 */
using UITools;
using UniRx;
using UnityEngine;

public class SelectedPrefectureMapView: BasicImage
{
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable =
            _selectedPrefecture.Property
                .Where(p => p != null && p.HasMap)
                .Subscribe(OnPrefectureChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    /// <summary>
    /// Only reached for non-null prefectures with HasMap set.
    /// </summary>
    private void OnPrefectureChanged(PrefectureData prefectureData)
        => SetSprite(prefectureData.PrefectureMap);
}
