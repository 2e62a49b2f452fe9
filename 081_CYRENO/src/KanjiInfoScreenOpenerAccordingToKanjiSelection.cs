/*
 * Opens the detail screen when the list's selected element becomes a kanji, copying it into
 * _kanjiModelData, and closes the screen when the selection is cleared. Each opening starts a
 * listener on the screen's stack state that later clears that data; the SerialDisposable keeps
 * only the latest listener live.
 */
using UniRx;
using UnityEngine;
using UIFlow;

/// <summary>
/// KanjiListDataContainerの値の設定時に漢字詳細情報のスクリーンを開く。
/// 解除時はスクリーンを閉じる。
/// </summary>
sealed class KanjiInfoScreenOpenerAccordingToKanjiSelection : MonoBehaviour
{
    [SerializeField]
    KanjiListDataContainer _listData;

    [SerializeField]
    UIScreen _screen;

    [SerializeField]
    KanjiModelReactiveDataContainer _kanjiModelData;

    readonly SerialDisposable _screenCloseDisposable = new SerialDisposable();

    void Start()
    {
        _screenCloseDisposable.AddTo(gameObject);

        _listData.SelectedElement.Subscribe(OnElementSelected)
                                 .AddTo(gameObject);
    }

    void OnElementSelected(KanjiModel kanjiModel)
    {
        if (kanjiModel == null)
        {
            _screen.Close();
            _screenCloseDisposable.Disposable?.Dispose();
            return;
        }

        _screen.OpenWithReplace();
        _kanjiModelData.SetValue(kanjiModel, false);

        ListenScreenClose();
    }

    void ListenScreenClose()
    {
        // Notifications during the first half second after opening are ignored; the first
        // IsInStack notification after that clears the shown kanji, and Take(1) ends the listener.
        _screenCloseDisposable.Disposable = _screen.IsInStack.SkipUntil(Observable.Timer(System.TimeSpan.FromSeconds(0.5)))
                                                             .Select(isInStack => !isInStack)
                                                             .Take(1)
                                                             .Subscribe(_ => { _kanjiModelData.SetValue(null, false); });
    }
}
