/*
 * Shows this widget only while no screen of the listed layers is on the UI stack and no running
 * action sequence asks to hide the UI. It re-checks whenever either count changes.
 */
using ActionSequence;
using UniRx;
using UIFlow;
using UITools;
using UnityEngine;

public class HomeMenuButtonCanvasView : WidgetWithContent
{
    [SerializeField] private UIScreenStack _stack;
    [SerializeField] private UIScreenLayer[] _hideUILayers;

    private void Start()
    {
        // ThrottleFrame(2) waits until two frames pass with no further stack change before
        // re-checking, so a burst of pushes and pops causes a single refresh.
        _stack.Stack.ObserveCountChanged().ThrottleFrame(2).Subscribe(_ => RefreshView()).AddTo(gameObject);
        ActionSequenceEvents.Instance.CurrentActionSequences.ObserveCountChanged().Subscribe(_ => RefreshView()).AddTo(gameObject);

        RefreshView();
    }

    private void RefreshView()
    {
        Show(ShouldShow());
    }

    private bool ShouldShow()
    {
        bool isScreenHidingUI = _stack.HasAnyScreenOfTypes(_hideUILayers);
        bool actionSequenceHidingHud = ActionSequenceEvents.Instance.ShouldHideUI;

        return !isScreenHidingUI && !actionSequenceHidingHud;
    }
}
