/*
 * Plays every assigned animator each time the selected prefecture property emits. It subscribes
 * while the component is enabled and drops the subscription when it is disabled.
 */
using UITools.Animation;
using Tools;
using UniRx;
using UnityEngine;

public class AnimationTriggerOnSelectedPrefectureChanged : MonoBehaviour
{
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;
    [SerializeField] private BasicAnimator[] _animators;
    [SerializeField] private bool _skipLastValueOnSubscribe;

    /// <summary>
    /// Holds the single live subscription. A new assignment disposes the old one, and Awake ties it
    /// to the GameObject's destruction.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnEnable()
    {
        var property = _selectedPrefecture.Property;
        // With the flag set, the prefecture held at subscription time is skipped, so only later
        // changes animate.
        if (_skipLastValueOnSubscribe)
            _disposable.Disposable = property
                .SkipLatestValueOnSubscribe()
                .Subscribe(_ => Animate());
        else
            _disposable.Disposable = property.Subscribe(_ => Animate());
    }

    void Animate() => _animators.ForEach(a => a.Animate());
}
