/*
 * Shows the frequency of the parent container's current kanji, formatted by KanjiEntryUtils, and
 * updates the text each time that kanji changes.
 */
using TextTools;
using System;
using UniRx;
using UnityEngine;

public class KanjiFrequencyValueText : BasicText
{
    void Start()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>().Property
            .Where(k => k != null)
            .Subscribe(kanji => 
        {
            RefreshView(kanji.KanjiEntry);
        })
        .AddTo(gameObject);
    }

    void RefreshView(KanjiEntry entry)
    {
        SetText(KanjiEntryUtils.GetKanjiFrequencyDisplayText(entry.FrequencyInt));
    }
}
