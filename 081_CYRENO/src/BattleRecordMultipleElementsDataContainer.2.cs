/*
 * Routes battle and saved data by index to one of several per-slot containers; nulls empty that
 * slot.
 */
using UnityEngine;

public class BattleRecordMultipleElementsDataContainer : MonoBehaviour
{
    [SerializeField]
    private BattleRecordDataContainer[] _dataList;

    public void SetData(BattleData battleData, BattleSavedData battleSavedData, int index)
    {
        _dataList[index].SetBattleData(battleData);
        _dataList[index].SetBattleSavedData(battleSavedData);
    }
}
