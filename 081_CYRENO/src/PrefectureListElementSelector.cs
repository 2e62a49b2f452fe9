/*
 * Each time the object is enabled, scrolls the sibling PrefectureListView to the selected
 * prefecture's row and hands that row's navigation target to the UINavigator as the selection. The
 * work runs in a coroutine that is restarted on enable and stopped on disable, so at most one runs
 * at a time.
 */
using System.Collections;
using InputSystemTools;
using Tools;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(PrefectureListView))]
public class PrefectureListElementSelector : MonoBehaviour
{
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture = null;

    private Coroutine _coroutine = null;
    private PrefectureListView _listView = null;

    private void Awake()
    {
        _listView = GetComponent<PrefectureListView>();
    }

    private void OnEnable()
    {
        StopCoroutineIfNeeded();
        _coroutine = StartCoroutine(SelectionRoutine());
    }

    private void OnDisable()
    {
        StopCoroutineIfNeeded();
    }

    private IEnumerator SelectionRoutine()
    {
        // Defers the row lookup by one frame, until after the enable calls of the current frame
        // have run.
        yield return null;

        var index = _listView.GetRowIndex(_selectedPrefecture.Value);

        // A negative index is taken to mean the selected prefecture has no row, so nothing is
        // scrolled or selected.
        if (index < 0)
        {
            yield break;
        }

        _listView.RecyclingList.ScrollToRow(index);

        // Waits two frames after the scroll before asking the list for the row item at that index.
        yield return null;
        yield return null;

        var itemUsed = _listView.RecyclingList.GetRowItem(index);

        Singleton<UINavigator>.Instance.Select(itemUsed.GetComponent<IUINavigationTarget>(), false, true);
    }

    private void StopCoroutineIfNeeded()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
    }
}
