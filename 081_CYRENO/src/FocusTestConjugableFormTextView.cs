/*
 * Shows the conjugation form held by the nearest parent form container, followed by its example
 * from the focus test data. The text is rewritten on every form change, but only while the object
 * is enabled, because the subscription is swapped in on enable and disposed on disable.
 */
using TextTools;
using UniRx;
using UnityEngine;

public class FocusTestConjugableFormTextView : BasicText
{
    private UnlockableConjugationFormDataContainer _data;
    private FocusTestDataContainer _focusTestData;
    
    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();
        
        _data = GetComponentInParent<UnlockableConjugationFormDataContainer>();
        // Tying the serial disposable to the GameObject ends any live subscription when the object
        // is destroyed.
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        _focusTestData = GetComponentInParent<FocusTestDataContainer>();
        _disposable.Disposable = _data.Property.Subscribe(OnUnlockableFormChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnUnlockableFormChanged(UnlockableConjugationForm form)
    {
        SetText(GetText(form));
    }

    private string GetText(UnlockableConjugationForm form)
    {
        // A null form clears the text.
        if (form == null)
        {
            return "";
        }

        // Two spaces separate the form's full text from its example.
        return $"{form.Form.FullText}  {_focusTestData.GetExempleText(form)}";
    }
}
