/*
 * Holds one battle and its saved record as reactive properties. The child element views observe
 * these properties, and the values are set through the multi-element container.
 */
using InputSystemTools;
using Tools;
using UniRx;
using UnityEngine;

public class BattleRecordDataContainer : MonoBehaviour
{
    [SerializeField]
    private BaseUINavigationTarget _navigationTarget;

    private readonly ReactiveProperty<BattleData> _battleData = new();
    private readonly ReactiveProperty<BattleSavedData> _battleSavedData = new();

    public IReadOnlyReactiveProperty<BattleData> BattleData => _battleData;
    public IReadOnlyReactiveProperty<BattleSavedData> BattleSavedData => _battleSavedData;

    public void SetBattleData(BattleData battleData)
    {
        // Forces a notification so subscribers run again even when a recycled row receives the
        // same battle.
        _battleData.SetValueAndForceNotify(battleData);
    }

    public void SetBattleSavedData(BattleSavedData battleSavedData) 
    { 
        // A plain assignment on a UniRx ReactiveProperty notifies only when the value differs from
        // the current one.
        _battleSavedData.Value = battleSavedData;
    }

    public void SelectForNavigation()
    {
        Singleton<UINavigator>.Instance.Select(_navigationTarget, false, true);
    }
}
