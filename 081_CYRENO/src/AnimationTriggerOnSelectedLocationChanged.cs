/*
 * Plays every assigned animator each time the selected location property emits. It subscribes in
 * OnEnable and drops the subscription in OnDisable, so animations only run while the component is
 * enabled.
 */
using UITools.Animation;
using Tools;
using UniRx;
using UnityEngine;

public class AnimationTriggerOnSelectedLocationChanged : MonoBehaviour
{
    [SerializeField] private LocationDataReactiveDataHolder _selectedLocation;
    [SerializeField] private BasicAnimator[] _animators;
    [SerializeField] private bool _skipLastValueOnSubscribe;

    /// <summary>
    /// Holds the single live subscription. Assigning a new one disposes the previous one, and Awake
    /// ties it to the GameObject's destruction.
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
        var property = _selectedLocation.Property;
        // When set, the value already held at subscription time is skipped, so enabling does not
        // animate at once; only later changes do.
        if (_skipLastValueOnSubscribe)
            _disposable.Disposable = property
                .SkipLatestValueOnSubscribe()
                .Subscribe(_ => Animate());
        else
            _disposable.Disposable = property.Subscribe(_ => Animate());
    }

    void Animate() => _animators.ForEach(a => a.Animate());
}
