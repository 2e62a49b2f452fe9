/*
 * Shows the skip-topic button from the latest lesson state and current topic of the parent
 * container, and never during an exercice.
 */
using FeatureUnlock;
using Tools;
using UITools;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(FeatureObjectEnabler))]
public class LessonSkipTopicButtonDisplayer : WidgetWithContent
{
    private FeatureObjectEnabler _featureEnabler;

    private void Awake()
    {
        _featureEnabler = GetComponent<FeatureObjectEnabler>();

        var data = GetComponentInParent<LessonDataContainer>();
        data.CurrentLessonState.CombineLatest(data.CurrentTopic, (state, entry) =>
        {
            return ShouldShow(state, entry, data);
        }).Do(Show).Subscribe().AddTo(gameObject);
    }

    private bool ShouldShow(LessonState state, ILessonTopic topic, LessonDataContainer data)
    {
        if (state == LessonState.Exercice)
        {
            return false;
        }
        
        // All conditions must hold: a lesson page, the most advanced topic, an open feature gate,
        // a lesson with exercices, and a current exercice that is skipable.
        return state.IsLessonPage() && data.IsMostAdvancedTopic(topic) && _featureEnabler.ShouldBeShown()
               && !data.HasNoExercice && data.CurrentExercice.Value != null && data.CurrentExercice.Value.IsSkipable;
    }
}
