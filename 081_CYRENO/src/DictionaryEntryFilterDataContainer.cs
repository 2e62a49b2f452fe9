/*
 * Publishes one shared DictionaryEntryFilter through a reactive container and tracks whether any
 * non-search filter is active. The filter object is changed in place, so callers modify it and
 * then call ApplyCurrentFilter. That method pushes the same instance again with SetValue(...,
 * true) and recomputes the active flag.
 */
using Tools; using UITools.Animation; using System.Collections; using System.Collections.Generic; using System; using System.Linq; using UnityEngine; using UnityEngine.UI; using UnityEngine.EventSystems; using System.Collections.ObjectModel; using UniRx;

using Dialogue;
using UnityEngine;
using UnityEngine.Rendering;

public class DictionaryEntryFilterDataContainer : ReactivePropertyDataContainer<DictionaryEntryFilter>, IActiveFilter
{
    [SerializeField]
    private bool _initOnAwake = true;

    [SerializeField]
    private LearningWordsSaveDataHolder _wordsDueDate;

    private readonly ReactiveProperty<bool> _isActive = new(false);
    public IReadOnlyReactiveProperty<bool> HasAnyFilterActive => _isActive;

    private void Awake()
    {
        // With this flag off, Value stays null until other code supplies a filter, and
        // RefreshActiveStatus handles that null as inactive.
        if (_initOnAwake)
        {
            SetValue(new DictionaryEntryFilter(_wordsDueDate), false);
            RefreshActiveStatus();
        }
    }

    public void Search(string content)
    {
        // Comparing against the stored search avoids republishing when the text has not changed.
        if (Value.Search == content)
        {
            return;
        }
        Value.SetSearch(content);
        ApplyCurrentFilter();
    }

    public void ApplyCurrentFilter()
    {
        SetValue(Value, true);
        RefreshActiveStatus();
    }

    private void RefreshActiveStatus()
    {
        _isActive.Value = Value != null && Value.IsActive;
    }
}
