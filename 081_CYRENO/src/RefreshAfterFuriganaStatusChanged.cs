/*
 * Refreshes every IRefreshable component on the same GameObject whenever the furigana mode or the
 * hidden-key set changes.
 */
using Tools;
using UniRx;
using UnityEngine;

internal sealed class RefreshAfterFuriganaStatusChanged : MonoBehaviour
{
    [SerializeField]
    private FuriganaSaveDataHolder _furiganaSaveData;

    private IRefreshable[] _refreshables;
    
    private void Start()
    {
        // Components are gathered once at Start, so any added later are not refreshed.
        _refreshables = GetComponents<IRefreshable>();
        _furiganaSaveData.OnOptionChanged.Subscribe(_ => Refresh()).AddTo(gameObject);
    }

    private void Refresh()
    {
        foreach(var refreshable in _refreshables) 
        {
            refreshable.Refresh();
        }
    }
}
