/*
 * Starts the sibling continuous scale animation when the parent container's exercice sequence is
 * non-null and empty. It listens only while the component is enabled.
 */
using Tools;
using UITools.Animation;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(ContinuousScaleAnimator))]
public class LessonExitButtonScaleAnimator : MonoBehaviour
{
    private LessonDataContainer _data;
    private ContinuousScaleAnimator _animator;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _data = GetComponentInParent<LessonDataContainer>();
        _animator = GetComponent<ContinuousScaleAnimator>();
    }

    private void OnEnable()
    {
        // A null sequence, or one that still has entries, never starts the animation, and nothing
        // here stops it.
        _disposable.Disposable = _data.ExerciceSequenceProperty
            .Where(s => s != null && s.Count == 0)
            .Subscribe(_ =>
            {
                _animator.StartAnimation();
            });
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
