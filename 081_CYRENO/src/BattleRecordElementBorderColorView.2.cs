/*
 * Tints the element with its battle's color. It looks up the saved data's key in the game battle
 * list and reads the _Color2 property of that battle's background material.
 */
using UITools;
using UniRx;
using UnityEngine;

public class BattleRecordElementBorderColorView : BasicImage
{
    [SerializeField]
    private BattleDataList _gameBattles;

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
        // The current value arrives on subscribe; null saves are skipped, so locked or empty slots
        // keep their previous tint.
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
        var battleData = _gameBattles.Get(battleSavedData.Key);
        var color = battleData.TestConfig.BackgroundMaterial.GetColor("_Color2");
        SetColor(color);
    }
}
