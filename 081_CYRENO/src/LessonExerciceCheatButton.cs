/*
 * On click, auto-finishes the parent container's current exercice, or finishes the whole lesson
 * when no exercice is current.
 */
using UITools;
using UnityEngine;

public class LessonExerciceCheatButton : BasicButton
{
    private LessonDataContainer _data;

    protected override void ClickAction()
    {
        WinMinigame();
    }

    private void Awake()
    {
        _data = GetComponentInParent<LessonDataContainer>();
    }

    private void WinMinigame()
    {
        if (_data.CurrentExercice.Value == null)
        {
            _data.FinishLesson();

            return;
        }
        
        _data.CurrentExercice.Value.AutoFinish();
    }
}
