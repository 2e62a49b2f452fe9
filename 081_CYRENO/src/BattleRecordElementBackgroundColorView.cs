/*
 * Switches the image material between a full-star and a not-full-star variant, based on the saved
 * record held by the parent container.
 */
using Tools;
using UITools;
using UniRx;
using UnityEngine;

public class BattleRecordElementBackgroundColorView : BasicImage
{
    [SerializeField]
    private Material _fullStarMaterial;
    [SerializeField]
    private Material _notFullStarMaterial;

    private BattleRecordDataContainer _data;
    private readonly SerialDisposable _disposable = new();

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
        _data = GetComponentInParent<BattleRecordDataContainer>();
    }
    
    private void OnEnable()
    {
        // The reactive property replays its current value, so the material is applied at once on
        // enable. Null records are filtered out, so the material keeps its last value.
        _disposable.Disposable = _data.BattleSavedData.Where(b => b != null).Subscribe(RefreshColor);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshColor(BattleSavedData battleSavedData)
    {
        // Only a record with exactly 3 stars counts as full.
        SetMaterial(battleSavedData.Stars == 3 ? _fullStarMaterial : _notFullStarMaterial);
    }
}
