/*
 * Marks the container's current conjugation form as selected or not in the focus test, either as
 * an origin or as a destination form depending on _isOrigin. The toggle follows form changes from
 * the container, and each user change adds the form to or removes it from the focus test data.
 */
using UITools;
using UniRx;
using UnityEngine;

public class FocusTestConjugationFormSelectionToggle : BasicToggle
{
    [SerializeField]
    private bool _isOrigin;

    private FocusTestDataContainer _focusTestData;
    private UnlockableConjugationFormDataContainer _formData;

    private void Start()
    {
        _focusTestData = GetComponentInParent<FocusTestDataContainer>();
        _formData = GetComponentInParent<UnlockableConjugationFormDataContainer>();

        _formData.Property.Subscribe(OnFormChanged).AddTo(gameObject);
    }
    
    private void OnFormChanged(UnlockableConjugationForm form)
    {
        SetIsOnSafe(_focusTestData.IsFormSelected(form, _isOrigin));
    }

    protected override void OnValueChanged(bool isEnabled)
    {
        // Acts on whatever form the container holds at the moment of the change.
        var form = _formData.Property.Value;
        if (isEnabled)
        {
            _focusTestData.AddConjugationForm(form, _isOrigin);
        }
        else
        {
            _focusTestData.RemoveConjugationForm(form, _isOrigin);
        }
    }
}
