/*
 * Base for panels tied to one exercice type T. Each time the lesson state becomes Exercice, the
 * panel shows only if the current exercice is a T.
 */
using UITools;
using UniRx;
using UnityEngine;

public abstract class LessonExercicePanelView<T>
    : WidgetWithContent where T : Exercice
{
    protected LessonDataContainer _data;

    protected abstract void Init(T exercice);

    /// <summary>
    /// Overrides must call this base Awake, or the state subscription is never made.
    /// </summary>
    protected virtual void Awake()
    {
        _data = GetComponentInParent<LessonDataContainer>();

        _data.CurrentLessonState
            .Where(state => state == LessonState.Exercice)
            .Subscribe(_ => OnExerciceStarted()).AddTo(gameObject);
    }

    private void OnExerciceStarted()
    {
        var exercice = _data.CurrentExercice.Value;
        var show = exercice is T;
        Show(show);
        
        // Init runs only for a matching exercice, after the panel is shown.
        if (show)
        {
            Init((T) exercice);
        }
    }
}
