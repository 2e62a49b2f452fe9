/*
 * When triggered, records its battle at the default score and reports it as won. It has no effect
 * once any score exists for the battle.
 */
using Tools;
using UnityEngine;

public class BattleUnlocker : MonoBehaviour, ITriggerable
{
    [SerializeField]
    private BattleData _battle;
    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;

    public bool HasNoEffect() => _battleSavedData.HasWonBattle(_battle);

    public void Trigger(GameObject source)
    {

        _battleSavedData.UnlockBattleWithDefaultScore(
            battle: _battle, 
            save: true
        );
    }
}
