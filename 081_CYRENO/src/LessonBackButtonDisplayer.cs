/*
 * Shows or hides its content from the latest lesson state and current topic of the parent
 * LessonDataContainer, re-evaluated when either changes.
 */
using UITools;
using UniRx;

public class LessonBackButtonDisplayer : WidgetWithContent
{
    private void Start()
    {
        var data = GetComponentInParent<LessonDataContainer>();
        data.CurrentLessonState.CombineLatest(data.CurrentTopic, (state, topic) =>
            {
                return ShouldShow(state, topic, data);
            })
            .Do(Show)
            .Subscribe()
            .AddTo(gameObject);
    }

    private bool ShouldShow(LessonState state, ILessonTopic topic, LessonDataContainer data)
    {
        if (state == LessonState.Exercice)
        {
            return true;
        }

        // With both explanation and words, it shows only on word lesson pages besides exercices;
        // otherwise it shows on any lesson page except the first topic's.
        if (data.HasLessonExplanationAndWords())
        {
            return state == LessonState.Exercice || state == LessonState.WordLessonPage;
        }

        return state.IsLessonPage() && !data.IsFirstTopic(topic);
    }
}
