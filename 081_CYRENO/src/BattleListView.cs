/*
 * Lays out every game battle two per row in a recycling list. Awake sorts the battles by
 * prefecture, then by their largest group value, and registers PopulateItems as the row callback.
 * RefreshList resets the row count on enable and after each finished battle while enabled. The
 * list then calls PopulateItems for each visible row, which takes two consecutive sorted battles
 * and pairs each with its saved record. GetBattleDataRow maps a battle back to its row and slot in
 * that same ordering.
 */
using System;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

/// <summary>
/// Display battle unter a recycling list view
/// </summary>
[RequireComponent(typeof(RecyclingListView))]
public class BattleListView : MonoBehaviour
{
    private const int BattlesPerColumn = 2;

    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;
    [SerializeField]
    private BattleDataList _gameBattleDataList;

    private int TotalBattles => _gameBattleDataList.Value.Length;
    public RecyclingListView RecyclingList => _recyclingList;
    
    private RecyclingListView _recyclingList;
    private BattleData[] _orderedBattleList;

    private readonly SerialDisposable _disposable = new();

    /// <summary>
    /// Returns (row, slot) in the sorted ordering, with slot 0 or 1; for example sorted index 5
    /// gives (2, 1). Returns (-1, -1) when the ordering has not been built yet or holds no battles.
    /// </summary>
    public (int, int) GetBattleDataRow(BattleData battle)
    {
        if (_orderedBattleList.IsNullOrEmpty())
        {
            return (-1, -1);
        }

        int index = _orderedBattleList.GetFirstIndex(battle);
        return (index / BattlesPerColumn, index % BattlesPerColumn);
    }

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _orderedBattleList = _gameBattleDataList.Value.OrderBy(b => b.Prefecture)
            .ThenBy(b =>
            {
                // A battle with no groups gets int.MaxValue, so it sorts after the battles of the
                // same prefecture that have groups.
                return b.Groups.IsNullOrEmpty() ? int.MaxValue : b.Groups.Max();
            })
            .ToArray();

        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;
    }

    private void OnEnable()
    {
        // Assigning to the SerialDisposable replaces any previous subscription, and OnDisable
        // disposes it, so only one finish listener is live at a time.
        _disposable.Disposable = BattleEvents.Instance.OnBattleFinished.Subscribe(_ =>
        {
            RefreshList();
        });
        RefreshList();
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshList()
    {
        _recyclingList.Clear();
        // Ceiling division: 5 battles give 5 / 2 + 1 = 3 rows, and the last row holds one battle.
        int rows = TotalBattles % BattlesPerColumn == 0 ? TotalBattles / BattlesPerColumn : (TotalBattles / BattlesPerColumn) + 1;
        _recyclingList.RowCount = rows;
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        // Row r shows sorted indices 2r and 2r + 1; for example row 2 shows indices 4 and 5.
        BattleData battleA = _orderedBattleList[2 * rowIndex];
        int indexB = 2 * rowIndex + 1;
        // With an odd total the second slot of the last row gets null, and SetBattleData then
        // clears that slot.
        BattleData battleB = indexB < TotalBattles ? _orderedBattleList[indexB] : null;
        BattleRecordMultipleElementsDataContainer container = item.GetComponent<BattleRecordMultipleElementsDataContainer>();
        SetBattleData(battleA, container, 0);
        SetBattleData(battleB, container, 1);
    }

    private void SetBattleData(BattleData battleData, BattleRecordMultipleElementsDataContainer container, int index)
    {
        if (battleData == null)
        {
            container.SetData(null, null, index);
            return;
        }
        BattleSavedData battleSavedData = _battleSavedData.GetBattleData(battleData.Key);
        container.SetData(battleData, battleSavedData, index);
    }
}
