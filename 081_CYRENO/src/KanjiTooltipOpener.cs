using InputSystemTools.Views;
using Japanese;
using Tooltips;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TMPLinkSelector))]
public class KanjiTooltipOpener : MonoBehaviour
{
    private const string TooltipTag = "KanjiTooltip";
    
    [SerializeField] private float _verticalOffset = 60;
    
    [SerializeField] private TooltipBlueprint _tooltip;

    [SerializeField] private WordsSavedDataHolder _wordSavedData;

    [SerializeField] private KanjidexDictionary _kanjiDictionary;
    
    private void Start()
    {
        TMPLinkSelector selector = GetComponent<TMPLinkSelector>();
        selector.OnLinkClicked.Subscribe(OnLinkClicked).AddTo(gameObject);
    }
    
    private void OnLinkClicked(TMPLinkClickInfo selectionInfo)
    {
        // When the word tooltip option is off, clicks are ignored entirely.
        if (!GameOptions.Instance.WordTooltip.Value) return;
        ShowKanjiTooltip(selectionInfo);
    }
    
    private void ShowKanjiTooltip(TMPLinkClickInfo selectionInfo)
    {
        var linkInfo = selectionInfo.LinkInfo;
        string key = linkInfo.GetLinkID();
        TooltipBuilder builder = TooltipManager.Instance.Create(_tooltip)
            .SetVerticalOffset(_verticalOffset)
            .SetIsSubTooltip(true)
            .SetTag(TooltipTag);
        
        // The ID is returned unchanged, so a link must carry exactly the kanji character.
        string kanji = ExtractKanjiFromLinkId(key);
        // On this or the next early return, the builder is left without Show being called.
        if (kanji == null || string.IsNullOrEmpty(kanji)) return;
    
        KanjiEntry kanjiEntry = _kanjiDictionary.Get(kanji);
        if (kanjiEntry == null) return;

        builder.FillTooltipWithKanji(kanjiEntry, IsKnownKanji(kanjiEntry));
        
        builder.Show();
    }

    private string ExtractKanjiFromLinkId(string linkId)
    {
        return linkId;
    }
    
    private bool IsKnownKanji(KanjiEntry kanjiEntry)
    {
        return _wordSavedData.IsKanjiUnlocked(kanjiEntry.Kanji);
    }
}
