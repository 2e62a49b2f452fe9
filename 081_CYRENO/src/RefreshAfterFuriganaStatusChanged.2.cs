/*
 * Calls Refresh on every IRefreshable on the same GameObject whenever the furigana mode or the
 * hidden-word set changes. The components are collected once in Start, so any added later are not
 * refreshed.
 */
using Japanese.IntroduceYourself;
using Tools;
using UniRx;
using UnityEngine;

internal sealed class RefreshAfterFuriganaStatusChanged : MonoBehaviour
{
    [SerializeField]
    private FuriganaSaveDataHolder _furiganaSaveData = null;

    private IRefreshable[] _refreshables = null;

    private void Start()
    {
        _refreshables = GetComponents<IRefreshable>();

        _furiganaSaveData.OnOptionChanged
                  .Subscribe(_ => Refresh()).AddTo(gameObject);
    }

    private void Refresh()
    {
        foreach (var refreshable in _refreshables)
            refreshable.Refresh();
    }
}
