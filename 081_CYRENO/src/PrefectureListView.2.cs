/*
 * Fills a recycling list with the visible prefectures in index order. Each row shows the
 * prefecture's name, or a lock if it is not yet found, and flags whether it is selected or
 * current. Awake builds the sorted array once. While the view is enabled, every change of the
 * selected prefecture rebuilds the rows through PopulateItems. Clicking an unlocked row selects
 * that prefecture and a location in it; clicking a locked row shows a hint tooltip.
 */
using Tools;
using System;
using System.Linq;
using TextTools;
using Tooltips;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RecyclingListView))]
public class PrefectureListView : MonoBehaviour
{
    [SerializeField] private PrefectureDataList _gamePrefectures;
    [SerializeField] private LocationSaveDataHolder _locationsSavedData;
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;
    [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;
    [SerializeField] private LocationDataReactiveDataHolder _selectedLocation;
    [SerializeField] private LocationDataReactiveDataHolder _currentLocation;
    [SerializeField] private LocationDataList _locations;


    [Header("Tooltip Info")]
    [SerializeField] private GameText _unlockableText;
    [SerializeField] private TooltipBlueprint _tooltip;

    /// <summary>
    /// Holds the one live subscription; assigning a new one on enable disposes the previous, and
    /// the holder itself is disposed with the game object.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();

    private RecyclingListView _recyclingList;
    private PrefectureData[] _prefectureListSorted;

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;
        // Row indices map straight into this array, so RowCount must stay equal to its length.
        _prefectureListSorted = _gamePrefectures.Value.Where(p => p.IsVisibleInThePrefectureList()).OrderBy(p => p.Index).ToArray();
    }

    private void OnEnable()
    {
        // Every new selection, including one made by a row button below, rebuilds the rows so the
        // selected flags follow it.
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
        _recyclingList.Clear();
        _recyclingList.RowCount = _prefectureListSorted.Length;
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        PrefectureData prefecture = _prefectureListSorted[rowIndex];
        PrefectureMapListElementViewModel viewModel = GenerateViewModel(prefecture);
        item.GetComponent<ModelContainer>().SetValue(viewModel, false);
    }

    private PrefectureMapListElementViewModel GenerateViewModel(PrefectureData prefecture)
    {
        bool isPrefectureLocked = !_locationsSavedData.IsPrefectureFound(prefecture);
        UnityAction buttonAction = GetPrefectureButtonAction(prefecture, isPrefectureLocked);

        // Locked rows hide the name and show only the index and a black lock sprite, e.g. "12 - "
        // followed by the sprite tag.
        string prefectureName =
            isPrefectureLocked ?
                $"{prefecture.Index} - {SpriteUtils.GetSprite("lock", Color.black)}" :
                prefecture.GetPrefectureNameText(true, true, true);

        bool isSelected = _selectedPrefecture.Value == prefecture;
        bool isCurrent = _currentPrefecture.Value == prefecture;
        return new PrefectureMapListElementViewModel(prefectureName, buttonAction, isSelected, isCurrent);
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
            // Keeps the current location if it lies in the clicked prefecture, otherwise takes the
            // prefecture's default from saved data; with no current location the null-conditional
            // also leads to the default.
            LocationData selectedLocation = _currentLocation.Value?.Prefecture == prefecture ? _currentLocation.Value : prefecture.GetDefaultLocation(_locationsSavedData);
            _selectedLocation.SetValue(selectedLocation, false);
        };
    }

    private void DisplayUnlockableTooltip()
    {
        // Shows the unlock hint text with a vertical offset of 25.
        TooltipManager.Instance
            .Create(_tooltip)
            .SetText((string)_unlockableText)
            .SetVerticalOffset(25f)
            .Show();
    }
}
