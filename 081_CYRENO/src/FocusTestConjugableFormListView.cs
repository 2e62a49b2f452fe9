/*
 * Shows the unlocked conjugation forms of the conjugable type selected in a parent
 * FocusTestDataContainer, as rows of a RecyclingListView. While enabled it listens to the selected
 * type and rebuilds a form array, sorted by display order, on each change. Each row is filled on
 * demand from that array, and a placeholder object is shown when there are no rows.
 */
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

/// <summary>
/// This class handles the display of conjugation forms (such as `Negative` or `Polite`) of a single conjugable type (such as `Verb` or `i-Adjectives`).
/// </summary>
[RequireComponent(typeof(RecyclingListView))]
public class FocusTestConjugableFormListView : MonoBehaviour
{

    [SerializeField] private ConjugationSaveDataHolder _conjugationSavedData;
    [SerializeField] private GameObject _noResultElement;

    private RecyclingListView _recyclingList;
    private FocusTestDataContainer _data;

    private UnlockableConjugationForm[] _currentForms;
    private readonly SerialDisposable _disposable = new();

    private void Awake()
    {
        // Tied to the GameObject so that any live subscription is disposed when the object is
        // destroyed.
        _disposable.AddTo(gameObject);
        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;
        _data = GetComponentInParent<FocusTestDataContainer>();
    }

    private void OnEnable()
    {
        // Assigning to a SerialDisposable disposes the previous subscription. A ReactiveProperty
        // pushes its current value on subscribe, so the list is rebuilt as soon as the component
        // is enabled.
        _disposable.Disposable = _data.ConjugableTypeProperty.Subscribe(RefreshList);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshList(ConjugableEntryType conjugableType)
    {
        _recyclingList.Clear();
        // A missing or locked type yields an empty list instead of forms.
        if (conjugableType == null || !_data.IsConjugationTypeUnlocked(conjugableType))
        {
            _recyclingList.RowCount = 0;
        }
        else
        {
            _currentForms = _conjugationSavedData
                .GetUnlockedFormsForType(conjugableType, false)
                .OrderBy(f => f.Form.GetDisplayOrder())
                .ToArray();
            _recyclingList.RowCount = _currentForms.Length;
        }

        _noResultElement.SetActive(_recyclingList.RowCount == 0);
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        var form = GetUnlockableForm(rowIndex);
        var container = item.GetComponent<UnlockableConjugationFormDataContainer>();
        container.SetValue(form, true);
    }

    private UnlockableConjugationForm GetUnlockableForm(int rowIndex)
    {
        // Rows outside the current array get null instead of throwing.
        if (_currentForms.IsNullOrEmpty() || rowIndex >= _currentForms.Length)
            return null;

        return _currentForms[rowIndex];
    }

}
