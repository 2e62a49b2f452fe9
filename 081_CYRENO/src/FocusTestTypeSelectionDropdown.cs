/*
 * Lists the available focus test types in a dropdown, sorted by display order, and passes the
 * chosen type to the parent focus test data. The option list is rebuilt on every enable, before
 * the base dropdown's own enable logic runs.
 */
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using TextTools;
using UnityEngine;

public class FocusTestTypeSelectionDropdown : BaseDropdown
{
    [SerializeField]
    private FocusTestTypeArrayDataHolder _focusTestTypeList;

    private FocusTestDataContainer _data;
	
    /// <summary>
    /// This list keeps the types in the same order as the dropdown options, so an option index maps
    /// back to its type.
    /// </summary>
    private readonly List<FocusTestType> _dropdownTypes = new List<FocusTestType>();
	
	protected override void Awake()
	{
		// The data container is fetched before base.Awake, so it is already set if the base class
		// raises a value change there.
		_data = GetComponentInParent<FocusTestDataContainer>();

		base.Awake();
	}
	
    protected override void OnEnable()
    {
        // Nescessary because available tests might differ between saves.
        RefreshAllowedTypes();

        base.OnEnable();
    }
    
    protected override void OnDropdownValueChanged(int value)
    {
        _data.SetTestType(GetTypeFromDropdownValue(value));
    }

    private void RefreshAllowedTypes()
    {
        _dropdownTypes.Clear();
        var options = new List<string>();
        foreach (var type in _focusTestTypeList.Value.OrderBy(t => t.DisplayOrder))
        {
            _dropdownTypes.Add(type);
            options.Add(type.DisplayName);
        }
        
        SetOptions(options);
    }

    /// <summary>
    /// An index outside the list, such as -1 or the option count, yields null instead of throwing.
    /// </summary>
    private FocusTestType GetTypeFromDropdownValue(int value)
    {
        if (value >= 0 && value < _dropdownTypes.Count)
        {
            return _dropdownTypes[value];
        }
        else
        {
            return null;
        }
    }
}
