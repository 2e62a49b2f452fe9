/*
 * Shows the widget's content only while the home screen is in the UI stack but not visible and the
 * lesson screen is out of the stack. The answer is recomputed and passed to Show whenever any of
 * the three reactive values changes.
 */
using UIFlow;
using UniRx;
using UnityEngine;
using UITools;

public class BookHomeButtonDisplayer : WidgetWithContent
{
    [SerializeField] private UIScreen _homeScreen;
    [SerializeField] private UIScreen _lessonScreen;

    private void Awake()
    {
        // CombineLatest emits only once each of the three observables has produced a value. The
        // subscription is disposed together with the GameObject.
        _homeScreen.IsVisible.CombineLatest(
                _homeScreen.IsInStack,
                _lessonScreen.IsInStack,
                ((
                    isVisible,
                    isInStack,
                    isLessonInStack
                ) => (
                    isVisible,
                    isInStack,
                    isLessonInStack
                )))
           .Subscribe(tuple => { Show(ShouldShow(tuple.isVisible, tuple.isInStack, tuple.isLessonInStack)); })
           .AddTo(gameObject);
    }

    private bool ShouldShow(
        bool isVisible,
        bool isInStack,
        bool isLessonInStack
    )
    {
        // An open lesson hides the button whatever the home screen's visibility.
        if (!isInStack || isLessonInStack) return false;
        return !isVisible;
    }
}
