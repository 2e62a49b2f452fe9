/*
 * Builds a text summary of the focus-test conjugation settings. It has a centered bold header
 * naming the conjugable type, then origin and destination sections that list each selected form
 * with its example. The text is rebuilt on enable and whenever the form selection changes.
 */
using System.Linq;
using System.Text;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

public class FocusTestConjugationSettingsRecapText : BasicText
{
    [Header("Localizations")]
    [SerializeField]
    private GameText _conjugationText = null;
    [SerializeField]
    private GameText _allText = null;
    [SerializeField]
    private GameText _originHeaderText = null;
    [SerializeField]
    private GameText _destinationHeaderText = null;

    [Header("Formatters")]
    [SerializeField]
    private Localization.AppendColonTextFormatter _appendColonTextFormatter = null;

    private readonly SerialDisposable _disposable = new SerialDisposable();
    private FocusTestDataContainer _focusTestData;

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
        _focusTestData = GetComponentInParent<FocusTestDataContainer>();
    }

    private void OnEnable()
    {
        // Built up front so the text is current on enable without waiting for a selection change.
        RefreshText();
        _disposable.Disposable =
            _focusTestData.OnConjugationFormSelectionChanged
                          .ThrottleFrame(0, FrameCountType.EndOfFrame)
                          .Subscribe(_ => RefreshText());
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshText() => SetText(GetRecapText());

    private string GetRecapText()
    {
        // With no conjugable type there is nothing to summarize, and GetHeaderText would
        // dereference null.
        if (_focusTestData.ConjugableTypeProperty.Value == null)
            return "";

        StringBuilder recapText = new StringBuilder();

        recapText.AppendLine(GetHeaderText());
        recapText.AppendLine("");

        recapText.AppendLine(GetContentHeaderText(isOrigin: true));
        recapText.AppendLine(GetContentText(isOrigin: true));

        recapText.AppendLine(GetContentHeaderText(isOrigin: false));
        recapText.AppendLine(GetContentText(isOrigin: false));

        return recapText.ToString();
    }

    private string GetHeaderText()
    {
        string conjugableType = _focusTestData.ConjugableTypeProperty.Value.Name;
        return $"{_conjugationText} - {conjugableType}".Center().Bold();
    }

    private string GetContentHeaderText(bool isOrigin)
    {
        // The chosen localized header is turned into a string, then passed through the formatter
        // to gain a trailing colon before being bolded.
        string text = (isOrigin ? _originHeaderText : _destinationHeaderText).ToString();
        text = _appendColonTextFormatter.Format(text.ToString());
        return text.Bold();
    }

    private string GetContentText(bool isOrigin)
    {
        StringBuilder result = new StringBuilder();
        var forms = isOrigin ? _focusTestData.OriginConjugationForms : _focusTestData.DestinationConjugationForms;

        // An empty selection on a side is shown as a single line with _allText instead of an empty
        // section.
        if (forms.Count() == 0)
            result.AppendLine($"- {_allText}");
        else
            foreach (var form in forms)
            {
                var exemple = _focusTestData.GetExempleText(form);
                // Each line is "- ", then the form's full text, a space and its example.
                result.AppendLine("- " + form.Form.FullText + " " + exemple);
            }

        return result.ToString();
    }
}
