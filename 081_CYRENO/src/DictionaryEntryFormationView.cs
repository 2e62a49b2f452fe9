/*
 * Shows the grammar formations unlocked for the entry in the parent DictionaryEntryDataContainer,
 * and hides the widget when there is no entry or no unlocked formation. Each formation is
 * localized against the entry and written on its own line.
 */
using System.Text;
using Tools;
using UITools;
using Japanese;
using TMPro;
using UnityEngine;
using UniRx;

public class DictionaryEntryFormationView : WidgetWithContent
{
    [SerializeField] private GrammarFormationLocalizer _formationLocalizer;
    [SerializeField] private GrammarFormationDictionary _grammarFormations;
    [SerializeField] private TMP_Text _text;


    void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>()
            .Property
            .Subscribe(OnDictionaryEntryChanged)
            .AddTo(gameObject);
    }

    private void OnDictionaryEntryChanged(DictionaryEntry entry)
    {
        if (entry == null)
        {
            Show(false);
            return;
        }

        var formations = _grammarFormations.GetUnlockedFormations(entry);
        if (formations.IsNullOrEmpty())
        {
            Show(false);
            return;
        }
        Show(true);
        _text.text = GetFormationText(formations, entry);
    }

    private string GetFormationText(GrammarFormation[] formations, DictionaryEntry entry)
    {
        var builder = new StringBuilder();
        int index = 1;
        // Lines are numbered only when there are several formations. Two formations give "1. ..."
        // and "2. ...", while a single formation is written without a number.
        bool isMultiple = formations.Length > 1;
        foreach (var formation in formations)
        {
            // A null result from the localizer becomes an empty line rather than being skipped, so
            // the numbering of later lines still advances.
            var formationStr = _formationLocalizer.Format(formation.Formation, entry) ?? "";
            if (isMultiple)
            {
                formationStr = $"{index}. {formationStr}";
            }
            builder.AppendLine(formationStr);
            index++;
        }
        return builder.ToString();
    }
}
