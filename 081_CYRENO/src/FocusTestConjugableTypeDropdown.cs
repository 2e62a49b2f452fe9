/*
 * Fills a dropdown with the names of the configured conjugable types, selects the first, and
 * passes each chosen type to the parent focus test data.
 */
using System.Linq;
using TextTools;
using UnityEngine;

public class FocusTestConjugableTypeDropdown : BaseDropdown
{
    [SerializeField, Tooltip("In dropdown order")]
    private ConjugableEntryType[] _types;

    private FocusTestDataContainer _data;

    protected override void Awake()
    {
        base.Awake();
        
        _data = GetComponentInParent<FocusTestDataContainer>();
        
        InitDropdown();
    }

    private void InitDropdown()
    {
        SetOptions(_types.Select(t => t.Name));
        SetDropdownValue(0);
    }

    protected override void OnDropdownValueChanged(int value)
    {
        // The dropdown index maps directly into _types, so the options and the array must stay in
        // the same order.
        _data.SetConjugableType(_types[value]);
    }
}
