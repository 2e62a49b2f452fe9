/*
 * Shows its content only when the test type selected in the parent focus test data is one of
 * _focusTestTypes. Each time the panel is shown, every listed animator replays.
 */
using System.Linq;
using Tools;
using UITools;
using UITools.Animation;
using UniRx;
using UnityEngine;

public class FocusTestTypeRelatedPanel : WidgetWithContent
{
    [SerializeField]
    private FocusTestType[] _focusTestTypes;

    [SerializeField]
    private BasicAnimator[] _animators;
    
    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    private void OnEnable()
    {
        var testData = GetComponentInParent<FocusTestDataContainer>();
        _disposable.Disposable = testData.TestTypeProperty.Subscribe(type => {
            // A type that converts to false hides the panel without searching the list.
            Display((bool)type && _focusTestTypes.Any(t => t == type));
        });
    }

    private void Display(bool display)
    {
        Show(display);
        if (display)
        {
            _animators.ForEach(a => a.Animate());
        }
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
