/*
 * Lets the player hide furigana for the dictionary entry shown by the parent container; the toggle
 * is on when that word gets no furigana. Changing the toggle updates the hidden-key set, and when
 * the set really changed the example sentences and conjugation table are refreshed.
 */
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Toggle))]
public class SetFuriganaHideOptionForWordToggle : MonoBehaviour
{
    [SerializeField]
    private FuriganaSaveDataHolder _furiganaSaveData;
    [SerializeField]
    private ExempleSentencesFromEntryDataSetter _exempleSentence;
    [SerializeField]
    private ConjugationTableDataSetter _conjugations;

    private DictionaryEntryDataContainer _dictionaryData;
    private UnityEngine.UI.Toggle _toggle;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _toggle = GetComponent<UnityEngine.UI.Toggle>();
        _disposable.AddTo(gameObject);
        _dictionaryData = GetComponentInParent<DictionaryEntryDataContainer>();
        // The value-change subscription lasts for the object's whole life, while the entry
        // subscription runs only while the object is enabled.
        _toggle.onValueChanged.AsObservable().Subscribe(OnToggleValueChanged).AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable = _dictionaryData.Property.Where(e => e != null).Subscribe(OnDictionaryEntryChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
	
    private void OnDictionaryEntryChanged(DictionaryEntry dictionaryEntry)
    {
        // Setting isOn from code raises onValueChanged. In Custom mode the stored state already
        // matches, so ShowFurigana returns false and nothing is saved or refreshed.
        _toggle.isOn = !_furiganaSaveData.ShouldHaveFurigana(dictionaryEntry);
    }

    private void OnToggleValueChanged(bool isEnabled)
    {
        // Toggle changes are ignored while no entry is shown.
        if (_dictionaryData.Property.Value == null)
        {
            return;
        }
        // On means hidden, so the show argument is the inverse of isEnabled.
        if (_furiganaSaveData.ShowFurigana(_dictionaryData.Property.Value, !isEnabled))
        {
            _exempleSentence.Refresh();
            _conjugations.Refresh();
        }
    }
}
