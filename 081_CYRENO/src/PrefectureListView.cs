/*
 * Feeds a recycling list with one row per prefecture visible in the prefecture list, sorted by
 * Index and built once in Awake. While enabled, every selected-prefecture notification clears the
 * list and resets its row count, and the list calls PopulateItems to build each row's view model
 * from save data and the selected and current holders. Clicking an unlocked row selects its
 * prefecture and a location; a locked row shows a tooltip instead.
 */
using System.Linq;
using MVVM;
using Tools;
using Tools.Interfaces;
using TextTools;
using Tooltips;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RecyclingListView))]
public class PrefectureListView : MonoBehaviour
{
    /// <summary>
    /// Holds the one live selection subscription; assigning a new one disposes the previous, and
    /// AddTo in Awake disposes it with the GameObject.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();

    [SerializeField] private PrefectureDataList _gamePrefectures = null;
    [SerializeField] private LocationSaveDataHolder _locationsSavedData = null;
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture = null;
    [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture = null;

    [SerializeField] private LocationDataReactiveDataHolder _selectedLocation = null;
    [SerializeField] private LocationDataReactiveDataHolder _currentLocation = null;
    [SerializeField] private LocationDataList _locations = null;

    // Tooltip info line
    [Header("Tooltip Info")]
    [SerializeField] private GameText _unlockableText = null;
    [SerializeField] private TooltipBlueprint _tooltip = null;

    private RecyclingListView _recyclingList = null;
    private PrefectureData[] _prefectureListSorted = null;
    public RecyclingListView RecyclingList => _recyclingList;

    public int GetRowIndex(PrefectureData prefecture)
    {
        return _prefectureListSorted.GetFirstIndex(prefecture);
    }

    private void Awake()
    {
        _disposable.AddTo(gameObject);

        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;

        _prefectureListSorted = _gamePrefectures.Value
            .Where(p => p.IsVisibleInThePrefectureList())
            .OrderBy(p => p.Index)
            .ToArray();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _selectedPrefecture.Property.Subscribe(_ =>
        {
            RefreshList();
        });
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshList()
    {
        // Clearing and resetting RowCount lets the list request its rows again through
        // ItemCallback, so each row reflects the new selection.
        _recyclingList.Clear();
        _recyclingList.RowCount = _prefectureListSorted.Length;
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        var prefecture = _prefectureListSorted[rowIndex];
        var model = GenerateViewModel(prefecture);
        item.GetComponent<ModelContainer>().SetValue(model, false);
    }

    private PrefectureMapListElementViewModel GenerateViewModel(PrefectureData prefecture)
    {
        // Locked until the save data reports the prefecture found. A locked row shows only its
        // index and a black lock sprite, so index 13 gives "13 - " and the sprite, and cannot be a
        // navigation target; the background marks the selected prefecture, the indicator the
        // current one.
        var isLocked = !_locationsSavedData.IsPrefectureFound(prefecture);
        var clickAction = GetPrefectureButtonAction(prefecture, isLocked);

        return new PrefectureMapListElementViewModel
        (
            isLocked ? $"{prefecture.Index} - " + TextTools.SpriteUtils.GetSprite("lock", Color.black) : prefecture.GetPrefectureNameText(true, true, true),
            clickAction,
            _selectedPrefecture.Value == prefecture,
            _currentPrefecture.Value == prefecture,
            !isLocked
        );
    }

    private UnityAction GetPrefectureButtonAction(PrefectureData prefecture, bool isLocked)
    {
        if (isLocked)
        {
            return () =>
            {
                DisplayUnlockableTooltip();
            };
        }

        return () =>
        {
            _selectedPrefecture.SetValue(prefecture, false);

            // Keeps the current location when it lies in the clicked prefecture, otherwise takes
            // the prefecture's default location from save data; a null current location also falls
            // through to the default.
            var firstLoc = _currentLocation.Value?.Prefecture == prefecture ? _currentLocation.Value : prefecture.GetDefaultLocation(_locationsSavedData);

            _selectedLocation.SetValue(firstLoc, false);
        };
    }

    private void DisplayUnlockableTooltip()
    {
        MonoSingleton<TooltipManager>.Instance.Create(_tooltip)
            .SetText((string)_unlockableText)
            .SetVerticalOffset(25)
            .Show();
    }
}
