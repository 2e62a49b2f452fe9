/*
 * Shows the description of the lesson held by the parent LessonReactiveDataContainer, refreshing
 * on each change between OnEnable and OnDisable.
 */
using TextTools;
using Tools.Interfaces;
using UniRx;

public class LessonDescriptionText : BasicText
{
    private LessonReactiveDataContainer _data;
    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();
        // Binding the holder to the GameObject disposes any live subscription when the object is
        // destroyed.
        _disposable.AddTo(gameObject);
        _data = GetComponentInParent<LessonReactiveDataContainer>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _data.Property.Subscribe(RefreshView);
    }

    private void RefreshView(LessonData lesson)
    {
        // Null lessons and lessons without IDescription both clear the text.
        if (lesson == null)
        {
            SetText("");
            return;
        }
        
        if (lesson is IDescription description)
        {
            SetText(description.Description);
        }
        else
        {
            SetText("");
        }
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
