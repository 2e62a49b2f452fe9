/*
 * On click, keeps taking the next exercice from the current sequence and auto-finishing it until
 * the sequence reports it is finished.
 */
using UITools;

public class LessonSuperCheatButton : BasicButton
{
    private LessonDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<LessonDataContainer>();
    }

    protected override void ClickAction()
    {
        FinishExerciceSequence();
    }

    private void FinishExerciceSequence()
    {
        var sequence = _data.ExerciceSequence;
        while (!sequence.IsFinished())
        {
            sequence.GetNext().AutoFinish();
        }
    }
}
