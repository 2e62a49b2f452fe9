/*
 * Shows and edits whether furigana is hidden for the dictionary entry in the parent container; the
 * toggle is on when the entry should not get furigana. Entry changes set the toggle. User changes
 * update the save data and refresh the example sentences and conjugation table.
 */
using Japanese.IntroduceYourself;
using UI.Bubble;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(Toggle))]
public class SetFuriganaHideOptionForWordToggle : MonoBehaviour
{
    [SerializeField]
    private FuriganaSaveDataHolder _furiganaSaveData = null;

    [SerializeField]
    private ExempleSentencesFromEntryDataSetter _exempleSentence = null;

    [SerializeField]
    private ConjugationTableDataSetter _conjugations = null;

    private readonly SerialDisposable _disposable = new SerialDisposable();
    private DictionaryEntryDataContainer _dictionaryData = null;
    private Toggle _toggle = null;

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _disposable.AddTo(gameObject);

        _dictionaryData = GetComponentInParent<DictionaryEntryDataContainer>();
        _toggle.onValueChanged.AsObservable().Subscribe(OnToggleValueChanged).AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable =
            _dictionaryData.Property.Where(e => e != null).Subscribe(OnDictionaryEntryChanged);
    }

    private void OnDisable() => _disposable.Disposable?.Dispose();

    private void OnDictionaryEntryChanged(DictionaryEntry dictionaryEntry) =>
        _toggle.isOn = !_furiganaSaveData.ShouldHaveFurigana(dictionaryEntry);

    private void OnToggleValueChanged(bool isEnabled)
    {
        if (_dictionaryData.Property.Value == null)
            return;

        // A toggle that is on means hide, so show is its negation; the views are refreshed only
        // when the save data actually changed.
        if (_furiganaSaveData.ShowFurigana(_dictionaryData.Property.Value, !isEnabled))
        {
            _exempleSentence.Refresh();
            _conjugations.Refresh();
        }
    }
}
