/*
 * Switches between an add button and a remove button depending on whether the current entry is
 * already in the parent list. The current entry and the list's count are combined, and the result
 * is collapsed to one check per frame. The subscription is set up from both Start and OnEnable, is
 * dropped in OnDisable, and is replaced, not duplicated, by the SerialDisposable.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(DictionaryEntryDataContainer))]
sealed class DictionaryEntryListAddRemoveButtonSwitcher : MonoBehaviour
{
    [SerializeField] private AddCurrentEntryToListButton _addButton;
    [SerializeField] private AddCurrentEntryToListButton _removeButton;
    [SerializeField] private GameObject _selectedObjectContent;
    private readonly SerialDisposable _disposable = new();
    private DictionaryEntryListDataContainer _listData;
    private DictionaryEntryDataContainer _currentEntry;
    private void Awake()
    {
        _currentEntry = GetComponent<DictionaryEntryDataContainer>();
        _disposable.AddTo(gameObject);
    }
    private void Start()
    {
        // OnEnable runs before Start on first activation. If the parent list was not found then,
        // Start tries again; otherwise it just replaces the subscription already made.
        ListenChangesIfPossible();
    }

    private void OnEnable()
    {
        ListenChangesIfPossible();
    }

    private bool ListenChangesIfPossible()
    {
        // The parent list is searched only until found; after that the cached container is reused.
        if (_listData == null)
        {
            _listData = GetComponentInParent<DictionaryEntryListDataContainer>();
        }
        if (_listData == null)
        {
            return false;
        }
        // CombineLatest fires on any change of entry or list count, but only once both have
        // emitted. Passing true to ObserveCountChanged emits the current count at once, so the
        // first check does not wait for a list change. ThrottleFrame(0, EndOfFrame) collapses
        // several changes in one frame into one check.
        _disposable.Disposable = _currentEntry.Property
            .CombineLatest(_listData.List.ObserveCountChanged(true), (e, c) => (e, c))
            .ThrottleFrame(0, FrameCountType.EndOfFrame)
            .Subscribe(t => OnDataChanged(t.e));
        return true;
    }
    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
    private void OnDataChanged(DictionaryEntry selectedElement)
    {
        ShowAddButton(!_listData.Contains(selectedElement));
    }

    /// <summary>
    /// Exactly one of the two buttons is active. The selected-object content is shown together with
    /// the remove button, meaning when the entry is already in the list.
    /// </summary>
    private void ShowAddButton(bool canAdd)
    {
        _addButton.gameObject.SetActive(canAdd);
        _removeButton.gameObject.SetActive(!canAdd);
        _selectedObjectContent.SetActive(!canAdd);
    }
}
