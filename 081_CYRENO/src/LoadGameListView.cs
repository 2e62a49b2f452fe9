/*
 * Fills a recycling list with one row per save slot, newest first, and binds each row to a view
 * model built from that slot's saved data. The slot list is read again on enable and whenever the
 * save manager reports a deletion. Each refresh clears the list and resets its row count so rows
 * are rebuilt, and rows are filled on demand through the list's item callback.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFabHelper;
using SaveSystem;
using Tools;
using Tools2D.Skin;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(RecyclingListView))]
public class LoadGameListView : MonoBehaviour
{
    [SerializeField] private CharacterNameSavedDataHolder _playerSavedData;
    [SerializeField] private BattleSavedDataHolder _battleSavedData;
    [SerializeField] private GameDurationSavedDataHolder _gameDurationSavedData;
    [SerializeField] private SkinSavedDataHolder _skinSavedData;
    [SerializeField] private PlayFabCredentialSaveDataHolder _credentialSavedData;
    [SerializeField] private Localization.LanguageVariable _currentLanguage;

    private RecyclingListView _recyclingList;

    /// <summary>
    /// Row index N shows the slot at index N of this list.
    /// </summary>
    private List<string> _saveDirectories = new List<string>();

    /// <summary>
    /// Holds at most one deletion subscription; assigning a new one disposes the previous one.
    /// </summary>
    private readonly UniRx.SerialDisposable _disposable = new UniRx.SerialDisposable();

    private void Awake()
    {
        // Ties the holder to the object's lifetime, so the subscription also ends when the object
        // is destroyed.
        _disposable.AddTo(gameObject);

        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;
        RefreshSaveFolders();
    }

    private void OnEnable()
    {
        Refresh();

        _disposable.Disposable = Singleton<SaveManager>.Instance.OnSaveDeleted.Subscribe(_ => { Refresh(); });
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void Refresh()
    {
        RefreshSaveFolders();
        // Clearing before setting RowCount makes existing rows rebind to the new order.
        _recyclingList.Clear();
        _recyclingList.RowCount = _saveDirectories.Count;
    }

    private void RefreshSaveFolders()
    {
        // Most recently modified first; a slot saved today comes before one saved yesterday and
        // lands at row 0.
        _saveDirectories = Singleton<SaveManager>.Instance.GetSaveSlots()
            .OrderByDescending(d => SaveStorage.Current.GetSaveSlotLastModified(d)).ToList();
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        // The total count is passed so that a lone save is treated as the current one.
        LoadGameViewModel viewModel = LoadGameViewModel.From(_saveDirectories[rowIndex],
            _playerSavedData,
            _battleSavedData,
            _gameDurationSavedData,
            _skinSavedData,
            _credentialSavedData, _saveDirectories.Count,
            _currentLanguage.Value);
        item.GetComponent<ModelContainer>().SetValue(viewModel);
    }
}
