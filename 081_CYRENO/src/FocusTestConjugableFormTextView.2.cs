/*
 * Displays the conjugation form held by the nearest parent form container, followed by its example
 * text from the parent focus-test data. The form property is listened to only while enabled, and
 * the SerialDisposable is also tied to the GameObject's lifetime.
 */
using TextTools;
using UniRx;

public class FocusTestConjugableFormTextView : BasicText
{
    private readonly SerialDisposable _disposable = new SerialDisposable();
    private UnlockableConjugationFormDataContainer _data;
    private FocusTestDataContainer _focusTestData;

    protected override void Awake()
    {
        base.Awake();
        _data = GetComponentInParent<UnlockableConjugationFormDataContainer>();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // Looked up on each enable before subscribing, because GetText reads it for every form the
        // subscription delivers.
        _focusTestData = GetComponentInParent<FocusTestDataContainer>();
        _disposable.Disposable =
            _data.Property.Subscribe(OnUnlockableFormChanged);
    }

    private void OnDisable() =>
        _disposable.Disposable?.Dispose();

    private void OnUnlockableFormChanged(UnlockableConjugationForm form) =>
        SetText(GetText(form));

    private string GetText(UnlockableConjugationForm form)
    {
        // With no form, the text is cleared instead of dereferencing null.
        if (form == null)
            return "";

        return $"{form.Form.FullText}  {_focusTestData.GetExempleText(form)}";
    }
}
