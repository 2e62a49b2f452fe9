/*
 * Lists the focus test types from the data holder, sorted by DisplayOrder, and passes the chosen
 * one to the parent focus-test data. The list is rebuilt on every enable. _dropdownTypes keeps the
 * same order as the option texts, so a dropdown index picks the matching type.
 */
using System.Collections.Generic;
using System.Linq;
using TextTools;
using UnityEngine;

public class FocusTestTypeSelectionDropdown : BaseDropdown
{
    [SerializeField]
    private FocusTestTypeArrayDataHolder _focusTestTypeList = null;

    private readonly List<FocusTestType> _dropdownTypes = new List<FocusTestType>();
    private FocusTestDataContainer _data;

    protected override void Awake()
    {
        _data = GetComponentInParent<FocusTestDataContainer>();
        base.Awake();
    }

    protected override void OnEnable()
    {
        // Options are rebuilt before base.OnEnable runs, so the base works with the current type
        // list.
        RefreshAllowedTypes();
        base.OnEnable();
    }

    protected override void OnDropdownValueChanged(int value) =>
        _data.SetTestType(GetTypeFromDropdownValue(value));

    private void RefreshAllowedTypes()
    {
        _dropdownTypes.Clear();
        List<string> texts = new List<string>();
        foreach (var type in _focusTestTypeList.Value.OrderBy(t => t.DisplayOrder))
        {
            _dropdownTypes.Add(type);
            texts.Add(type.DisplayName);
        }
        SetOptions(texts);
    }

    private FocusTestType GetTypeFromDropdownValue(int value)
    {
        // Out-of-range indices, such as -1 or one past the last option, yield a null test type.
        if (value >= 0 && value < _dropdownTypes.Count)
            return _dropdownTypes[value];

        return null;
    }
}
