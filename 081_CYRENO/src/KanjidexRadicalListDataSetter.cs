/*
 * Reloads the full radical list into the sibling list container each time the parent screen is
 * reported as in the stack.
 */
using UniRx;
using UnityEngine;
using UIFlow;
using System.Linq;

[RequireComponent(typeof(KanjiRadicalListDataContainer))]
internal sealed class KanjidexRadicalListDataSetter : MonoBehaviour
{
    [SerializeField]
    WordsSavedDataHolder _wordSavedData;
    [SerializeField]
    bool _onlyIncludeUnlockedKanji;
    
    KanjiRadicalListDataContainer _data;

    void Start()
    {
        _data = GetComponent<KanjiRadicalListDataContainer>();
        // Only true values pass, so the list is rebuilt from the saved words data each time the
        // screen enters the stack and not when it leaves.
        GetComponentInParent<UIScreenDisplayer>().Screen.IsInStack
            .Where(isInStack => isInStack)
            .Subscribe(_ => SetData()).AddTo(gameObject);
    }

    void SetData()
    {
        // _onlyIncludeUnlockedKanji is passed through to GetAllRadicals to limit which radicals
        // are returned.
        _data.SetList(_wordSavedData.GetAllRadicals(_onlyIncludeUnlockedKanji));
    }
}
