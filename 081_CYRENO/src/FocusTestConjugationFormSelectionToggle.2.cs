/*
 * Keeps a toggle in step with whether the current form is selected on the origin or destination
 * side, as chosen by _isOrigin. Form changes update the toggle. User clicks add the form to that
 * side of the focus-test data, or remove it.
 */
using UIFlow;
using UITools;
using UniRx;
using UnityEngine;

public class FocusTestConjugationFormSelectionToggle : BasicToggle
{
    [SerializeField]
    private bool _isOrigin = false;
    private FocusTestDataContainer _focusTestData;
    private UnlockableConjugationFormDataContainer _formData;

    private void Start()
    {
        _focusTestData = GetComponentInParent<FocusTestDataContainer>();
        _formData = GetComponentInParent<UnlockableConjugationFormDataContainer>();
        _formData.Property.Subscribe(OnFormChanged).AddTo(gameObject);
    }

    private void OnFormChanged(UnlockableConjugationForm form) =>
        SetIsOnSafe(_focusTestData.IsFormSelected(form, _isOrigin));

    protected override void OnValueChanged(bool isEnabled)
    {
        // Reads the form shown at click time, so a click always affects the form currently
        // displayed.
        var form = _formData.Property.Value;
        if (isEnabled)
            _focusTestData.AddConjugationForm(form, _isOrigin);
        else
            _focusTestData.RemoveConjugationForm(form, _isOrigin);
    }
}
