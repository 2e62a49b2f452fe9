/*
 * Shows or hides the book home button from the latest combined state of two screens. Any change to
 * the home screen's visibility, the home screen's stack membership or the lesson screen's stack
 * membership re-evaluates it, once all three have emitted.
 */
using Ralvizo.UIFlow;
using Ralvizo.UITools;
using UniRx;
using UnityEngine;

public class BookHomeButtonDisplayer : WidgetWithContent
{
    [SerializeField] private UIScreen _homeScreen;
    [SerializeField] private UIScreen _lessonScreen;

    private void Awake()
    {
        Observable.CombineLatest(_homeScreen.IsVisible, _homeScreen.IsInStack, _lessonScreen.IsInStack,
            (isVisible, isInStack, isLessonInStack) => (isVisible, isInStack, isLessonInStack))
            .Subscribe(tuple => Show(ShouldShow(tuple.isVisible, tuple.isInStack, tuple.isLessonInStack)))
            .AddTo(gameObject);
    }

    private bool ShouldShow(bool isVisible, bool isInStack, bool isLessonInStack)
    {
        // Hidden when home is out of the stack or a lesson is stacked; otherwise shown only while
        // home itself is not visible.
        if (!isInStack || isLessonInStack)
        {
            return false;
        }

        return !isVisible;
    }
}
