/*
 * Builds a recap of the focus test conjugation settings. It has a centred, bold title with the
 * conjugable type name, then an origin section and a destination section, each listing the
 * selected forms with their examples. The text is rebuilt on enable and after selection changes,
 * but only while the object is enabled.
 */
using System.Linq;
using System.Text;
using Localization;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

public class FocusTestConjugationSettingsRecapText : BasicText
{
    [Header("Localizations")]
    [SerializeField]
    private GameText _conjugationText;
    [SerializeField]
    private GameText _allText;
    [SerializeField]
    private GameText _originHeaderText;
    [SerializeField]
    private GameText _destinationHeaderText;

    [Header("Formatters")]
    [SerializeField]
    private AppendColonTextFormatter _appendColonTextFormatter;

    private FocusTestDataContainer _focusTestData;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();

        _disposable.AddTo(gameObject);
        _focusTestData = GetComponentInParent<FocusTestDataContainer>();
    }

    private void OnEnable()
    {
        RefreshText();
        // ThrottleFrame coalesces several selection changes made within one frame, so the text is
        // rebuilt once at end of frame rather than once per change.
        _disposable.Disposable = _focusTestData.OnConjugationFormSelectionChanged
            .ThrottleFrame(0, FrameCountType.EndOfFrame)
            .Subscribe(_ =>
            {
                RefreshText();
            });
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshText()
    {
        SetText(GetRecapText());
    }

    private string GetRecapText()
    {
        // With no conjugable type chosen the recap is empty; GetHeaderText would otherwise read
        // Name from a null value.
        if (_focusTestData.ConjugableTypeProperty.Value == null)
        {
            return "";
        }
        
        var sb = new StringBuilder();
        sb.AppendLine(GetHeaderText());
        // The empty line separates the title from the two sections.
        sb.AppendLine("");
        sb.AppendLine(GetContentHeaderText(true));
        sb.AppendLine(GetContentText(true));
        sb.AppendLine(GetContentHeaderText(false));
        sb.AppendLine(GetContentText(false));

        return sb.ToString();
    }

    private string GetHeaderText()
    {
        var typeName = _focusTestData.ConjugableTypeProperty.Value.Name;
        return $"{_conjugationText} - {typeName}".Center().Bold();
    }

    private string GetContentHeaderText(bool isOrigin)
    {
        // The origin or destination header is chosen first, then passed through the colon
        // formatter, then made bold.
        var headerText = (isOrigin ? _originHeaderText : _destinationHeaderText).ToString();
        headerText = _appendColonTextFormatter.Format(headerText);
        return headerText.Bold();
    }

    /// <summary>
    /// Each line starts with a dash. For two selected forms the section has two lines, each holding
    /// the form's full text, a space and its example.
    /// </summary>
    private string GetContentText(bool isOrigin)
    {
        var sb = new StringBuilder();
        var selectedForms = isOrigin ? _focusTestData.OriginConjugationForms : _focusTestData.DestinationConjugationForms;
        // An empty selection is shown as a single dash line with the 'all' text instead of an
        // empty section.
        if (selectedForms.Count() == 0)
        {
            sb.AppendLine($"- {_allText}");
        }
        else
        {
            foreach (var form in selectedForms)
            {
                var exemple = _focusTestData.GetExempleText(form);
                sb.AppendLine($"- {form.Form.FullText} {exemple}");
            }
        }
        
        return sb.ToString();
    }
}
