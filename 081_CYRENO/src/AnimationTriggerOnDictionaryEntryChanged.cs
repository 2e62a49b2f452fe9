/*
 * Plays every configured animator each time the parent container's dictionary entry is set. The
 * subscription exists only while the component is enabled: OnEnable creates it and OnDisable
 * disposes it. Because the SerialDisposable replaces any earlier subscription on reassignment,
 * repeated enables never leave two subscriptions running.
 */
using UnityEngine;
using UITools.Animation;
using UniRx;
using Tools;

public class AnimationTriggerOnDictionaryEntryChanged : MonoBehaviour
{
    [SerializeField] private BasicAnimator[] _animators;
    [SerializeField] private bool _skipLastValueOnSubscribe;
    private readonly SerialDisposable _disposable = new();
    private void Awake()
    {
        // Ties the SerialDisposable to this GameObject, so the subscription is also disposed when
        // the object is destroyed.
        _disposable.AddTo(gameObject);
    }
    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
    private void OnEnable()
    {
        var obs = GetComponentInParent<DictionaryEntryDataContainer>().Property;
        // SkipLatestValueOnSubscribe drops the value the property already holds at subscribe time.
        // Enabling the object then causes no animation, and only later changes animate.
        if (_skipLastValueOnSubscribe)
        {
            _disposable.Disposable = obs.SkipLatestValueOnSubscribe()
            .Subscribe(_ =>
                    {
                        Animate();
                    });
            return;
        }
        _disposable.Disposable = obs
        .Subscribe(_ =>
                    {
                        Animate();
                    });
    }

    private void Animate()
    {

        _animators.ForEach(a =>
                    {
                        a.Animate();
                    });
    }
}
