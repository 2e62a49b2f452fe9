/*
 * Keeps the full kanji list, the filtered view of it and the current selection. SetList stores the
 * full list and publishes the filtered view, then raises OnInitDone with the unfiltered list.
 * Filter updates from a sibling KanjiFilterDataContainer filter the list again. With
 * auto-selection on, each new list value selects its first unlocked kanji.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public interface IReactiveKanjiList
{
    IReadOnlyReactiveProperty<KanjiModel[]> List { get; }
    IReadOnlyReactiveProperty<KanjiModel> SelectedElement { get; }
    IObservable<KanjiModel[]> OnInitDone { get; }
    void Select(KanjiModel kanji);
}

public class KanjiListDataContainer : MonoBehaviour, IReactiveKanjiList
{
    [SerializeField] private bool _autoSelection = true;
    [SerializeField] private bool _hasFilter = true;
    private readonly ReactiveProperty<KanjiModel[]> _list = new ReactiveProperty<KanjiModel[]>();
    private readonly ReactiveProperty<KanjiModel> _selectedElement = new ReactiveProperty<KanjiModel>();
    private readonly Subject<KanjiModel[]> _onInitDone = new Subject<KanjiModel[]>();

    private KanjiModel[] _fullList;
    private KanjiModelFitler _filter;
    
    public IReadOnlyReactiveProperty<KanjiModel[]> List => _list;
    public IReadOnlyReactiveProperty<KanjiModel> SelectedElement => _selectedElement;
    public IObservable<KanjiModel[]> OnInitDone => _onInitDone;

    private void Awake()
    {
        if (_hasFilter)
        {
            InitFilter();
        }

        if (_autoSelection)
        {
            // This subscription fires right away with the initial null list, so the selection
            // starts as null.
            _list.Subscribe(_ => { SelectFirst(); }).AddTo(gameObject);
        }
    }

    public void SetList(KanjiModel[] entries)
    {
        _fullList = entries;
        RefreshList();
        // This is raised after _list is updated, so subscribers already see the filtered view. It
        // carries every entry, including those the filter removed.
        _onInitDone.OnNext(_fullList);
    }

    private void RefreshList()
    {
        // With no filter, the full array itself is published unchanged.
        _list.Value = _filter == null ? _fullList : _filter.Apply(_fullList);
    }

    private void InitFilter()
    {
        _filter = new KanjiModelFitler();
        if (TryGetComponent(out KanjiFilterDataContainer filterDataContainer))
        {
            // Hands the new filter to the container. From here on, _filter follows whatever the
            // container publishes.
            filterDataContainer.SetValue(_filter, false);
            filterDataContainer.Property.Subscribe(OnFilterValueChanged).AddTo(gameObject);
        }
    }

    private void OnFilterValueChanged(KanjiModelFitler filter)
    {
        _filter = filter;
        // The filter can change before SetList has been called, and there is then nothing to
        // filter.
        if (_fullList != null)
        {
            RefreshList();
        }
    }

    private void SelectFirst()
    {
        if (_list.Value != null && _list.Value.Length > 0)
        {
            // If no kanji is unlocked, FirstOrDefault returns null and the selection is cleared.
            Select(_list.Value.FirstOrDefault(k => k.IsUnlocked));
        }
        else
        {
            Select(null);
        }
    }

    public void Select(KanjiModel kanji)
    {
        // Forcing the notify means that selecting the same kanji again still reaches subscribers.
        _selectedElement.SetValueAndForceNotify(kanji);
    }
}
