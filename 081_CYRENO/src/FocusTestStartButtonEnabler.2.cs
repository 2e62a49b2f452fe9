/*
 * Enables the start button and its continuous scale animation only while the parent focus-test
 * data reports valid settings. The subscription lasts from enable to disable. The SerialDisposable
 * is also tied to the GameObject, so it is released on destroy.
 */
using UITools;
using UITools.Animation;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(BasicButton))]
[RequireComponent(typeof(ContinuousScaleAnimator))]
public class FocusTestStartButtonEnabler : MonoBehaviour
{
    private readonly SerialDisposable _disposable = new SerialDisposable();
    private BasicButton _button;
    private ContinuousScaleAnimator _animator;

    private void Awake()
    {
        _button = GetComponent<BasicButton>();
        _animator = GetComponent<ContinuousScaleAnimator>();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable =
            GetComponentInParent<FocusTestDataContainer>()
                .IsCurrentTestSettingValidProperty
                .Subscribe(OnTestIntegrityChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnTestIntegrityChanged(bool isValid)
    {
        // Button state and animation always change together, so an invalid setting never leaves a
        // disabled button pulsing.
        _button.Enable(isValid);
        _animator.enabled = isValid;
    }
}
