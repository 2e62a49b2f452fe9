/*
 * Shows its content only while the parent container holds an exercice sequence with at least one
 * entry.
 */
using UITools;
using UniRx;

public class LessonNavigationBarDisplayer : WidgetWithContent
{
    private void Start()
    {
        GetComponentInParent<LessonDataContainer>().ExerciceSequenceProperty
            .Subscribe(OnExerciceSequenceChanged)
            .AddTo(gameObject);
    }

    private void OnExerciceSequenceChanged(ExerciceSequence sequence)
    {
        Show(sequence != null && sequence.Count > 0);
    }
}
