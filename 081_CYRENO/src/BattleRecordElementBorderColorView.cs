/*
 * Tints the image with a colour read from the background material of the battle linked to the
 * parent container's saved record.
 */
using UITools;
using UniRx;
using UnityEngine;

public class BattleRecordElementBorderColorView : BasicImage
{
    [SerializeField]
    private BattleDataList _gameBattles;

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
        // Null saved records are skipped, so the colour stays as it was for locked or empty slots.
        _disposable.Disposable = _data.BattleSavedData.Where(b => b != null).Subscribe(RefreshColor);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshColor(BattleSavedData battleSavedData)
    {
        BattleData battleData = _gameBattles.Get(battleSavedData.Key);
        // The battle is found by the saved record's key, and the colour is the "_Color2" property
        // of its test config's background material.
        SetColor(battleData.TestConfig.BackgroundMaterial.GetColor("_Color2"));
    }
}
