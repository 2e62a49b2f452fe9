/*
 * While enabled, rebuilds pooled stroke-count filter toggles whenever the parent container's
 * existing stroke counts change. It fetches one toggle per count in ascending order and gives each
 * toggle its count.
 */
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(PrefabBasedPoolHandler))]
public class KanjiRadicalStrokeCountFilterToggleInstantier : MonoBehaviour
{
    private PrefabBasedPoolHandler _pool;
    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _pool = GetComponent<PrefabBasedPoolHandler>();
    }

    private void OnEnable()
    {
        var container = GetComponentInParent<KanjidexRadicalExistingFilterDataContainer>();
        _disposable.Disposable = container.ExistingStrokeCounts.Subscribe(OnStrokeCountChanged);
    }

    private void OnDisable() => _disposable.Disposable?.Dispose();

    private void OnStrokeCountChanged(int[] strokes)
    {
        // Each emission starts from an empty active set, so counts missing from the new array lose
        // their toggle.
        _pool.ReleaseActiveElements();
        foreach (var strokeCount in strokes.OrderBy(s => s))
        {
            var tab = _pool.Get();
            tab.GetComponent<ReactiveIntDataContainer>().SetValue(strokeCount);
            tab.transform.SetSiblingIndex(strokeCount);
        }
    }
}
