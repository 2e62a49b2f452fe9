/*
 * On click, asks the parent container to skip the current exercice together with every consecutive
 * exercice that shares its topic.
 */
using UITools;

public class LessonSkipTopicButton : BasicButton
{

    private LessonDataContainer _wordLessonData;

    private void Awake()
    {
        _wordLessonData = GetComponentInParent<LessonDataContainer>();
    }

    protected override void ClickAction()
    {
        var exercice = _wordLessonData.CurrentExercice.Value;
        _wordLessonData.SkipAllConsecutiveExerciceFromSameTopic(exercice, exercice.Topic);
    }
}
