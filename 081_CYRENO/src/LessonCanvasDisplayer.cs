/*
 * Shows its content in every lesson state except NotStarted and FirstTimeTurorialDisplayed,
 * following the parent container's state until destruction.
 */
using System;
using UITools;
using UniRx;

[Obsolete]
public class LessonCanvasDisplayer : WidgetWithContent
{
    private void Start()
    {
        GetComponentInParent<LessonDataContainer>().CurrentLessonState
            .Subscribe(state =>
            {
                Show(state != LessonState.NotStarted && state != LessonState.FirstTimeTurorialDisplayed);
            })
            .AddTo(gameObject);
    }
}
