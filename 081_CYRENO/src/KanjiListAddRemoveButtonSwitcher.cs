/*
 * Shows either the add or the remove button depending on whether the parent
 * KanjiModelListDataContainer already contains the kanji held here. Changes to that kanji and to
 * the list count are combined and handled once per frame; the selected-content object is shown
 * together with the remove button.
 */
using UITools;
using UnityEngine;
using UniRx;

/// <summary>
/// 表示中の漢字が登録済みかに応じて、登録するか除去するか
/// どちらをボタンに表示する切り替える
/// </summary>
[RequireComponent(typeof(KanjiModelReactiveDataContainer))]
sealed class KanjiListAddRemoveButtonSwitcher : MonoBehaviour
{
    [SerializeField]
    AddCurrentKanjiToListButton _addButton;

    [SerializeField]
    AddCurrentKanjiToListButton _removeButton;

    [SerializeField]
    GameObject _selectedObjectContent;

    readonly SerialDisposable _disposable = new SerialDisposable();

    KanjiModelListDataContainer _listData;

    KanjiModelReactiveDataContainer _currentKanji;

    void Awake()
    {
        _currentKanji = GetComponent<KanjiModelReactiveDataContainer>();

        _disposable.AddTo(gameObject);
    }

    void Start()
    {
        ListenChangesIfPossible();
    }

    void OnEnable()
    {
        ListenChangesIfPossible();
    }

    /// <summary>
    /// Called from both Start and OnEnable; each call assigns a new subscription to the
    /// SerialDisposable, which replaces any earlier one instead of stacking it.
    /// </summary>
    bool ListenChangesIfPossible()
    {
        if (_listData == null)
        {
            _listData = GetComponentInParent<KanjiModelListDataContainer>();
        }

        if (_listData == null)
            return false;

        _disposable.Disposable = _currentKanji.Property
                                              .CombineLatest(_listData.KanjiList.ObserveCountChanged(true), (e,c) => (e,c))
                                              .ThrottleFrame(0, FrameCountType.EndOfFrame)
                                              .Subscribe(t => OnDataChanged(t.e));
        return true;
    }

    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    void OnDataChanged(KanjiModel selectedElement)
    {
        ShowAddButton(!_listData.Contains(selectedElement));
    }

    void ShowAddButton(bool canAdd)
    {
        _addButton.gameObject.SetActive(canAdd);
        _removeButton.gameObject.SetActive(!canAdd);

        _selectedObjectContent.SetActive(!canAdd);
    }
}
