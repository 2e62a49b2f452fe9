/*
 * Fills a dropdown with the names of the serialized conjugable entry types and sends each
 * selection to the parent focus-test data. A dropdown index maps directly onto _types, so the
 * array order must match the dropdown.
 */
using System.Linq;
using TextTools;
using Tools;
using UnityEngine;

public class FocusTestConjugableTypeDropdown : BaseDropdown
{
    [SerializeField]
    [Tooltip("In dropdown order")]
    private ConjugableEntryType[] _types = null;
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
        // Index 0 selects the first type in _types.
        SetDropdownValue(0);
    }

    protected override void OnDropdownValueChanged(int value)
    {
        _data.SetConjugableType(_types[value]);
    }
}
