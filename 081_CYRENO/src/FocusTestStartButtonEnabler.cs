/*
 * Enables the start button and its continuous scale animation only while the parent focus test
 * data reports valid settings. It follows that property only while the object is enabled.
 */
using UITools;
using UITools.Animation;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(BasicButton))]
[RequireComponent(typeof(ContinuousScaleAnimator))]
public class FocusTestStartButtonEnabler : MonoBehaviour
{
    private BasicButton _button;
    private ContinuousScaleAnimator _animator;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _button = GetComponent<BasicButton>();
        _animator = GetComponent<ContinuousScaleAnimator>();
        
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // The parent container is looked up again on each enable and is not cached.
        _disposable.Disposable = GetComponentInParent<FocusTestDataContainer>()
            .IsCurrentTestSettingValidProperty
            .Subscribe(OnTestIntegrityChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnTestIntegrityChanged(bool isValid)
    {
        _button.Enable(isValid);
        // Disabling the animator component stops the scale animation while the settings are
        // invalid.
        _animator.enabled = isValid;
    }
}
