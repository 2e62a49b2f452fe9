using ActionSequence;
using UITools;
using UIFlow;
using UniRx;
using UnityEngine;

/// <summary>
/// Toggle the home menu button canvas display based on the number of screen in a <see cref="UIScreenStack"/> and the number of current action sequences
/// </summary>
public class HomeMenuButtonCanvasView : WidgetWithContent
{
    [SerializeField] private UIScreenStack _stack;
    [SerializeField] private UIScreenLayer[] _hideUILayers;

    private void Start()
    {
        // Waiting two frames after the last count change lets quick push and pop pairs settle
        // before deciding.
        _stack.Stack
            .ObserveCountChanged()
            .ThrottleFrame(2)
            .Subscribe(_ => RefreshView())
            .AddTo(gameObject);
        
        // Changes in action sequences refresh immediately, without throttling.
        ActionSequenceEvents.Instance.CurrentActionSequences
            .ObserveCountChanged()
            .Subscribe(_ => RefreshView())
            .AddTo(gameObject);

        // Sets the initial state, since the count observers wait for a change.
        RefreshView();
    }

    private void RefreshView()
    {
        Show(ShouldShow());
    }

    private bool ShouldShow()
    {
        // Hidden while any screen of a hiding layer is stacked, or while a running sequence asks
        // to hide the UI.
        bool hasHideScreen = _stack.HasAnyScreenOfTypes(_hideUILayers);
        bool shouldHideUI = ActionSequenceEvents.Instance.ShouldHideUI;
        return !hasHideScreen && !shouldHideUI;
    }
}
