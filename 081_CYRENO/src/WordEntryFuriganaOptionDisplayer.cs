/*
 * Shows its content only in Custom furigana mode and only for a dictionary entry whose word has
 * kanji. The check runs again whenever the parent container's entry changes while the object is
 * enabled.
 */
using UITools;
using UniRx;
using UnityEngine;

public class WordEntryFuriganaOptionDisplayer : WidgetWithContent
{
    [SerializeField]
    private FuriganaSaveDataHolder _furiganaSaveData;
    
    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    private void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // A mode change alone does not re-run the check; the display updates on the next entry
        // change or the next enable.
        _disposable.Disposable = GetComponentInParent<DictionaryEntryDataContainer>().Property.Subscribe(entry =>
        {
            Show(ShouldDisplay(entry));
        });
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private bool ShouldDisplay(DictionaryEntry entry)
    {
        if (_furiganaSaveData.OptionProperty.Value != FuriganaSaveDataHolder.Option.Custom)
        {
            return false;
        }
        if (entry == null)
        {
            return false;
        }
        return entry.Word.HasKanji;
    }
}
