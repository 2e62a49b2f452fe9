/*
 * Chooses the element's background material from its saved progress: the full-star material at
 * exactly three stars, the other material otherwise.
 */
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
    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();

        _disposable.AddTo(gameObject);
        _data = GetComponentInParent<BattleRecordDataContainer>();
    }

    private void OnEnable()
    {
        // A ReactiveProperty emits its current value on subscribe, so the material is set as soon
        // as the element is enabled. A null save is filtered out, so a locked or empty slot keeps
        // the last material.
        _disposable.Disposable = _data.BattleSavedData
            .Where(b => b != null)
            .Subscribe(RefreshColor);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshColor(BattleSavedData battleSavedData)
    {
        var mat = battleSavedData.Stars == 3 ? _fullStarMaterial : _notFullStarMaterial;
        SetMaterial(mat);
    }
}
