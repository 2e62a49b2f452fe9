/*
 * Starts its configured battle through the BattleManager singleton whenever it is triggered.
 * HasNoEffect always returns false.
 */
using Tools;
using UnityEngine;

public class BattleStarter : MonoBehaviour, ITriggerable
{
    [SerializeField]
    private BattleData _battleData;

    public BattleData GetBattleData()
    {
        return _battleData;
    }

    public bool HasNoEffect() => false;

    public void Trigger(GameObject source)
    {
        StartBattle();
    }

    protected void StartBattle()
    {
        Singleton<BattleManager>.Instance.StartBattle(_battleData);
    }
}
