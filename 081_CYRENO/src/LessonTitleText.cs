using TextTools;
using UniRx;

public sealed class LessonTitleText : BasicText
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponentInParent<LessonReactiveDataContainer>()
            .Property.Subscribe(lesson =>
            {
                // A null lesson clears the title.
                SetText(lesson == null ? "" : lesson.Title);
            })
            .AddTo(gameObject);
    }
}
