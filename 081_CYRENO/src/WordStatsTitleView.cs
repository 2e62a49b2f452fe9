/*
 * Shows the selected word's entry as the title, or falls back to the plain title text when no word
 * is selected. Exactly one of the two is active at any time.
 */
using TMPro;
using UniRx;
using UnityEngine;

public class WordStatsTitleView : MonoBehaviour
{
    [SerializeField]
    private DictionaryEntryDataContainer _wordTitle;

    [SerializeField]
    private TMP_Text _titleText;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // The parent container is looked up again on every enable, and the previous subscription
        // is replaced through the SerialDisposable.
        WordListDataContainer wordData = GetComponentInParent<WordListDataContainer>();
        _disposable.Disposable = wordData.SelectedWord.Subscribe(OnSelectedWordChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnSelectedWordChanged(DictionaryEntry dictionaryEntry)
    {
        bool hasValue = dictionaryEntry != null;

        _wordTitle.gameObject.SetActive(hasValue);
        _titleText.gameObject.SetActive(!hasValue);

        if (hasValue)
        {
            _wordTitle.SetValue(dictionaryEntry, false);
        }
    }
}
