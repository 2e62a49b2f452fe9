/*
 * Holds one list element's battle and its saved progress as reactive properties, which the
 * element's child views find with GetComponentInParent and subscribe to.
 */
using UniRx;
using UnityEngine;

public class BattleRecordDataContainer : MonoBehaviour
{
    public IReadOnlyReactiveProperty<BattleData> BattleData => _battleData;
    public IReadOnlyReactiveProperty<BattleSavedData> BattleSavedData => _battleSavedData;

    private readonly ReactiveProperty<BattleData> _battleData = new ReactiveProperty<BattleData>();
    private readonly ReactiveProperty<BattleSavedData> _battleSavedData = new ReactiveProperty<BattleSavedData>();

    public void SetBattleData(BattleData battleData)
    {
        // Forces a notification even when the same battle is set again, so a recycled row
        // re-renders; the saved data only notifies when its value changes.
        _battleData.SetValueAndForceNotify(battleData);
    }

    public void SetBattleSavedData(BattleSavedData battleSavedData)
    {
        _battleSavedData.Value = battleSavedData;
    }
}
