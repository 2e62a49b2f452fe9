/*
 * Lists every battle from the game's battle list in a recycling list, two per row, sorted by
 * prefecture and then by highest group. Awake sorts the battles once and registers PopulateItems
 * as the list's item callback. Enabling the component or finishing a battle calls RefreshList,
 * which resets the row count. The list then asks PopulateItems for each row, which pairs each
 * battle with its saved progress.
 */
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(RecyclingListView))]
public class BattleListView : MonoBehaviour
{
    /// <summary>
    /// PopulateItems fills exactly two slots per row, at container indices 0 and 1, matching this
    /// value.
    /// </summary>
    private const int BattlesPerColumn = 2;

    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;
    [SerializeField]
    private BattleDataList _gameBattleDataList;

    private RecyclingListView _recyclingList;
    private BattleData[] _orderedBattleList;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private int TotalBattles => _gameBattleDataList.Value.Length;

    private void Awake()
    {
        _disposable.AddTo(gameObject);

        _orderedBattleList = _gameBattleDataList.Value
            .OrderBy(b => b.Prefecture)
            .ThenBy(b => b.Groups.IsNullOrEmpty() ? int.MaxValue : b.Groups.Max())
            .ToArray();

        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;
    }

    private void OnEnable()
    {
        // Assigning to the SerialDisposable disposes the previous subscription, so re-enabling
        // never stacks handlers.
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

        // Ceiling division: for 5 battles, 5 % 2 = 1, so rows = 5 / 2 + 1 = 3.
        var nRows = (TotalBattles % BattlesPerColumn == 0) ? TotalBattles / BattlesPerColumn : (TotalBattles / BattlesPerColumn + 1);
        _recyclingList.RowCount = nRows;
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        int battleIndex = BattlesPerColumn * rowIndex;
        var battleData1 = _orderedBattleList[battleIndex];

        int battleIndex2 = BattlesPerColumn * rowIndex + 1;
        // With an odd total, the second slot of the last row gets null, which SetBattleData passes
        // on as an empty slot.
        BattleData battleData2 = battleIndex2 < TotalBattles
            ? _orderedBattleList[battleIndex2] 
            : null;

        var itemData = item.GetComponent<BattleRecordMultipleElementsDataContainer>();
        SetBattleData(battleData1, itemData, 0);
        SetBattleData(battleData2, itemData, 1);
    }
    
    private void SetBattleData(BattleData battleData, BattleRecordMultipleElementsDataContainer container, int index)
    {
        if (battleData == null)
        {
            container.SetData(null, null, index);
            return;
        }

        var battleSavedData = _battleSavedData.GetBattleData(battleData.Key);
        container.SetData(battleData, battleSavedData, index);
    }
}
