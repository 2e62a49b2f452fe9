/*
 * Shows finished versus total lessons for the selected prefecture, counted over all its locations.
 * The saved lesson data is checked only when the selected prefecture emits, which happens on
 * subscribe and on later changes while the component is enabled.
 */
using System.Linq;
using TextTools;
using static TextTools.StringExtensions;
using static TextTools.SpriteUtils;
using UniRx;
using UnityEngine;

internal sealed class SelectedPrefectureLessonsView : BasicText
{
    [SerializeField] private LessonsSavedDataHolder _lessonSavedData;
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // Each enable creates a new subscription, and the SerialDisposable disposes the one left
        // from any earlier enable.
        _disposable.Disposable = _selectedPrefecture.Property.Subscribe(p => SetText(GetText(p)));
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private string GetText(PrefectureData prefectureData)
    {
        if(prefectureData == null) return "";
        var lessons = prefectureData.Locations.SelectMany(l => l.Lessons);
        var totalLessons = lessons.Count();
        // A lesson counts as finished when the saved data reports its key as finished.
        var finishedLessons = lessons.Count(b => _lessonSavedData.IsLessonFinished(b.Key));
        var text = $"{finishedLessons} / {totalLessons} {GetSprite("Word_Page")}";
        // Full completion, for example 5 / 5, turns bold and takes the correct colour. A
        // prefecture without lessons gives 0 / 0 and is highlighted as well.
        if (totalLessons == finishedLessons) text = Bold(StringExtensions.Color(text, ColorConstants.Instance.CorrectColor));
        return text;

    }
}
