/*
 * Shows the table display name of the conjugated form held by the parent container and refreshes
 * on each change of that property. A null entry clears the text, and a form with a tooltip for the
 * entry's type and category gets tooltip styling.
 */
using System;
using TextTools;
using UniRx;
using UnityEngine;

public class ConjugatedEntryFormTitleText : BasicText
{
    private void Start()
    {
        GetComponentInParent<ConjugatedEntryDataContainer>().Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(ConjugatedEntry conjugatedEntry)
    {
        SetText(GetText(conjugatedEntry));
    }

    private string GetText(ConjugatedEntry conjugatedEntry)
    {
        if (conjugatedEntry == null)
        {
            return "";
        }

        var wordText = conjugatedEntry.Form.TableDisplayName;

        if (conjugatedEntry.Form.HasTooltip(conjugatedEntry.Type, conjugatedEntry.Category))
        {
            wordText = wordText.WithStyle(TextStyle.Tooltip);
        }

        return wordText;
    }
}
