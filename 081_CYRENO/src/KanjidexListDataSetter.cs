/*
 * Each time the enclosing screen's IsInStack becomes true, reloads the sibling list container from
 * saved word data. With the flag set, only unlocked kanji are loaded.
 */
using UIFlow;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(KanjiListDataContainer))]
public class KanjidexListDataSetter : MonoBehaviour
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private bool _onlyIncludeUnlockedKanji;

    private KanjiListDataContainer _data;

    private void Start()
    {
        _data = GetComponent<KanjiListDataContainer>();

        // Only true values pass the filter, so leaving the stack does nothing. Each return to the
        // stack rebuilds the list and raises OnInitDone again.
        GetComponentInParent<UIScreenDisplayer>().Screen.IsInStack.Where(isInStack => isInStack)
            .Subscribe(_ => { SetData(); })
            .AddTo(gameObject);
    }

    private void SetData()
    {
        _data.SetList(_wordSavedData.GetAllKanjis(_onlyIncludeUnlockedKanji));
    }
}
