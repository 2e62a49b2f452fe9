/*
 * Shows this widget when the parent lesson's state equals _lessonState or appears in _otherStates,
 * and hides it otherwise. With animators set, it reacts to every state-and-topic pair, so a topic
 * change while shown replays the animators. Without animators it watches the state alone, passed
 * through SkipLatestValueOnSubscribe.
 */
using System.Linq;
using Tools;
using UITools;
using UITools.Animation;
using UniRx;
using UnityEngine;

public class LessonStateWidgetDisplayer : WidgetWithContent
{
    [SerializeField] private LessonState _lessonState;
    [SerializeField] private LessonState[] _otherStates;
    [Header("Animation")]
    [SerializeField] private BasicReversedAnimator[] _animators;

    private void Start()
    {
        var dataContainer = GetComponentInParent<LessonDataContainer>();
        if (HasAnimation())
        {
            dataContainer.CurrentLessonState.CombineLatest(dataContainer.CurrentTopic, (s, o) => (s, o))
                .Subscribe(t => OnLessonStateChanged(t.Item1))
                .AddTo(gameObject);
        }
        else
        {
            dataContainer.CurrentLessonState
                .SkipLatestValueOnSubscribe()
                .Subscribe(OnLessonStateChanged)
                .AddTo(gameObject);
        }
    }

    private bool HasAnimation()
    {
        return !_animators.IsNullOrEmpty();
    }

    private void OnLessonStateChanged(LessonState state)
    {
        bool show = ShouldShow(state);
        Show(show);
        if (show && HasAnimation())
        {
            _animators.ForEach(a => a.Animate(null, 0f, -1f));
        }
    }

    private bool ShouldShow(LessonState state)
    {
        // A null _otherStates array is allowed and is treated as empty.
        return state == _lessonState || (_otherStates != null && _otherStates.Contains(state));
    }
}
