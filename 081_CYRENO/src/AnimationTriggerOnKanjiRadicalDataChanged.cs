/*
 * Plays every configured animator each time the radical in the nearest parent container emits. It
 * subscribes on enable and disposes the subscription on disable. An option skips the value already
 * held when the subscription starts.
 */
using DG.Tweening;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

public class AnimationTriggerOnKanjiRadicalDataChanged : MonoBehaviour
{
    [SerializeField] private BasicAnimator[] _animators;
    [SerializeField] private bool _skipLastValueOnSubscribe;
    
    /// <summary>
    /// Holds only the current subscription; assigning a new one disposes the previous, so
    /// re-enabling never stacks handlers.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    
    private void Awake()
    {
        _disposable.AddTo(gameObject);
    }
    
    private void OnDisable() => _disposable.Disposable?.Dispose();

    private void OnEnable()
    {
        var data = GetComponentInParent<KanjiRadicalModelReactiveDataContainer>().Property;
        if (_skipLastValueOnSubscribe)
            _disposable.Disposable = data
                .SkipLatestValueOnSubscribe()
                .Subscribe(_ => Animate());
        else
            _disposable.Disposable = data
                .Subscribe(_ => Animate());
    }

    private void Animate() => _animators.ForEach(a => a.Animate());
}
