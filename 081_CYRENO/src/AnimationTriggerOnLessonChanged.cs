/*
 * Plays every configured animator each time the parent LessonReactiveDataContainer's property
 * emits, but only while the component is enabled. OnEnable subscribes and OnDisable disposes, so
 * the SerialDisposable holds at most one live subscription.
 */
using Tools;
using UITools.Animation;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class AnimationTriggerOnLessonChanged : MonoBehaviour
{
    [SerializeField]
    private BasicAnimator[] _animators;
    [SerializeField]
    private bool _skipLastValueOnSubscribe;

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
        var property = GetComponentInParent<LessonReactiveDataContainer>().Property;
        if (_skipLastValueOnSubscribe)
        {
            // With the flag set, the value already held at subscription time plays nothing; only
            // later changes animate.
            _disposable.Disposable = property.SkipLatestValueOnSubscribe().Subscribe(_ => { Animate(); });
        }
        else
        {
            _disposable.Disposable = property.Subscribe(_ => { Animate(); });
        }
    }

    private void Animate()
    {
        _animators.ForEach(a => { a.Animate(); });
    }
}
