/*
 * Displays the parent container's conjugated entry as text and re-renders on each change. Whether
 * furigana is shown comes from the serialized save data holder, which is read only for non-null
 * entries; a null entry blanks the text.
 */
using System;
using UniRx;
using UnityEngine;

public class ConjugatedEntryText : TextTools.BasicText
{
    [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData = null;
    
    private void Start()
    {
        GetComponentInParent<ConjugatedEntryDataContainer>().Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(ConjugatedEntry conjugatedEntry)
    {
        SetText(conjugatedEntry == null ? "" : conjugatedEntry.ToDisplayString(_furiganaSaveData.ShouldHaveFurigana(conjugatedEntry)));
    }
}
