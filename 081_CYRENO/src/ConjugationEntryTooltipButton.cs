/*
 * When clicked, opens a tooltip for the parent container's current entry: the word as the title,
 * the form's full text in conjugation style as the body, and the entry attached for audio. The
 * container is cached in Awake, but the entry is read at click time, so ClickAction expects the
 * container to hold an entry then.
 */
using Tools;
using Tools.Interfaces;
using Tooltips;
using UnityEngine;
using TextTools;
using UITools;

public class ConjugationEntryTooltipButton : BasicButton
{
    private const string TooltipTag = "ConjugationTitle";
    
    [SerializeField] private TooltipBlueprint _tooltip = null;
    private ConjugatedEntryDataContainer _data = null;

    private void Awake()
    {
        _data = GetComponentInParent<ConjugatedEntryDataContainer>();
    }

    protected override void ClickAction()
    {
        ConjugatedEntry conjugatedEntry = _data.Property.Value;

        TooltipManager.Instance
            .Create(_tooltip)
            .SetTitle(conjugatedEntry.Word)
            .SetText(conjugatedEntry.Form.FullText.WithStyle(TextStyle.Conjugation))
            .SetAudio(conjugatedEntry)
            .SetTag(TooltipTag)
            .Show();
    }
}
