/*
 * Reactive data container specialised to hold a lesson.
 */
namespace Main
{
    public class LessonReactiveDataContainer : Tools.ReactivePropertyDataContainer<LessonData>
    {
    }
}
