using UnityEngine;

/// <summary>
/// Battle recording element supporting multiple battle recording elements, useful for better recording element re use.
/// </summary>
public class BattleRecordMultipleElementsDataContainer : MonoBehaviour
{
    [SerializeField]
    private BattleRecordDataContainer[] _dataList;

    public void SetData(BattleData battleData, BattleSavedData battleSavedData, int index)
    {
        // index is the column from BattleListView, 0 or 1, so _dataList needs at least two
        // entries.
        _dataList[index].SetBattleData(battleData);
        _dataList[index].SetBattleSavedData(battleSavedData);
    }

    public void Select(int index)
    {
        _dataList[index].SelectForNavigation();
    }
}
