/*
 * Holds the full radical list together with its filtered view and the current selection. SetList
 * stores the full list, runs the current filter on it and then announces the unfiltered list
 * through OnInitDone. If a sibling KanjiRadicalFilterDataContainer exists, this component creates
 * the filter, hands it to that container, and refreshes the view each time the container publishes
 * a filter. With auto-selection on, each new filtered list selects its first element, or selects
 * null when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class KanjiRadicalListDataContainer : MonoBehaviour
{
    [SerializeField]
    bool _autoSelection = true;

    public IReadOnlyReactiveProperty<KanjiRadicalModel[]> List => _list;
    public IReadOnlyReactiveProperty<KanjiRadicalModel> SelectedElement => _selectedElement;
    public IObservable<KanjiRadicalModel[]> OnInitDone => _onInitDone;

    readonly ReactiveProperty<KanjiRadicalModel[]> _list = new ReactiveProperty<KanjiRadicalModel[]>();
    readonly ReactiveProperty<KanjiRadicalModel> _selectedElement = new ReactiveProperty<KanjiRadicalModel>();

    readonly Subject<KanjiRadicalModel[]> _onInitDone = new Subject<KanjiRadicalModel[]>();

    KanjiRadicalModel[] _fullList;
    KanjiRadicalModelFitler _filter;

    void Awake()
    {
        InitFilter();
        if(_autoSelection)
        {
            // A UniRx ReactiveProperty emits its current value when subscribed, so this runs once
            // immediately with a null list and selects null.
            _list.Subscribe(_ => SelectFirst()).AddTo(gameObject);
        }
    }

    void InitFilter()
    {
        _filter = new KanjiRadicalModelFitler();
        KanjiRadicalFilterDataContainer container = GetComponent<KanjiRadicalFilterDataContainer>();
        if(container != null)
        {
            // The list owns the filter instance, so the search field and toggles that read the
            // container's Value all edit this same object.
            container.SetValue(_filter, false);
            container.Property.Subscribe(OnFilterValueChanged).AddTo(gameObject);
        }
    }

    public void SetList(KanjiRadicalModel[] entries)
    {
        _fullList = entries;
        RefreshList();
        // OnInitDone receives the unfiltered list, so listeners such as the stroke-count collector
        // see every radical, not only the filtered ones.
        _onInitDone.OnNext(_fullList);
    }

    void RefreshList()
    {
        // Apply returns a new array every time, so the filtered list is always reassigned and
        // auto-selection runs again after each refresh.
        _list.Value = _filter != null ? _filter.Apply(_fullList) : _fullList;
    }

    void OnFilterValueChanged(KanjiRadicalModelFitler filter)
    {
        _filter = filter;
        // A filter published before SetList is only stored, because there is no list to filter
        // yet.
        if(_fullList != null)
        {
            RefreshList();
        }
    }

    void SelectFirst()
    {
        if(_list.Value != null && _list.Value.Length > 0)
        {
            Select(_list.Value[0]);
        }
        else
        {
            Select(null);
        }
    }

    public void Select(KanjiRadicalModel kanji)
    {
        // Notification is forced, so selecting the already selected radical still reaches
        // subscribers.
        _selectedElement.SetValueAndForceNotify(kanji);
    }
}
