/*
 * Switches between the word text and the audio button for the shown entry, listening to the
 * sibling entry container while enabled.
 */
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(DictionaryEntryDataContainer))]
public class WriteReadingExerciceWordTextEnabler : MonoBehaviour
{
    [SerializeField]
    GameObject _text, _audioButton;

    readonly SerialDisposable _disposable = new SerialDisposable();

    void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    void OnEnable()
    {
        // Null entries are ignored, so both objects keep their previous state until an entry is
        // set.
        _disposable.Disposable = GetComponent<DictionaryEntryDataContainer>().Property
            .Where(entry => entry != null)
            .Subscribe(entry =>
            {
                // When the reading equals the written word, the text is hidden and audio is
                // offered instead. Exactly one of the two objects is active.
                _text.SetActive(!entry.Word.IsReadingSameAsWord);
                _audioButton.SetActive(entry.Word.IsReadingSameAsWord);
            });
    }

    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
