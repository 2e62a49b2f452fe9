/*
 * Shows its content only when the parent focus-test data's current test type is one of the
 * serialized _focusTestTypes, and hides it otherwise. The type is re-checked on every change while
 * enabled.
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
    private FocusTestType[] _focusTestTypes = null;

    [SerializeField]
    private BasicAnimator[] _animators = null;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void OnEnable()
    {
        _disposable.Disposable =
            GetComponentInParent<FocusTestDataContainer>()
                .TestTypeProperty.Subscribe(type => Display(_focusTestTypes.Any(t => t == type)));
    }

    private void Display(bool display)
    {
        Show(display);
        if (display)
            _animators.ForEach(a => a.Animate(null, 0));
    }

    private void OnDisable() =>
        _disposable.Disposable?.Dispose();
}
